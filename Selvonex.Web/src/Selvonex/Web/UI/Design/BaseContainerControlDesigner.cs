/*
 * Gives container controls a design-time view with a bold title and a description above one
 * editable content region, while derived designers supply Title and Description.
 */
using System.Web.UI;
using System.Web.UI.Design;

namespace Selvonex.Web.UI.Design
{
    public abstract class BaseContainerControlDesigner<T> : ContainerControlDesigner where T : Control
    {
        #region Properties

        /// <summary>
        /// Casts the designed component to T, so designing a control of another type throws
        /// InvalidCastException.
        /// </summary>
        protected T Component
        {
            get
            {
                return (T)base.Component;
            }
        }

        /// <summary>
        /// Title and Description go into the HTML without encoding, so any markup in them renders
        /// as markup.
        /// </summary>
        protected abstract string Title { get; }
        protected abstract string Description { get; }

        #endregion Properties

        #region Methods

        public override string GetDesignTimeHtml(DesignerRegionCollection regions)
        {
            // The base result is discarded; only the markup built below is returned.
            base.GetDesignTimeHtml(regions);
            // Doubled braces are literal CSS braces for string.Format; {2} becomes the designer
            // region attribute that binds the div to region 0, the editable content region.
            return string.Format(
                "<html><head><style>body{{margin:10px 10px;font-family:Verdana;font-size:8pt;padding:0px;}}div.caption{{padding: 3px 3px 3px 3px;}}p.detail{{font-size:7.5pt;padding: 0px 0px 3px 20px;}}html,body{{overflow-y:hidden;overflow-x:hidden;overflow:hidden}}</style></head><body>" +
                "<div class=\"caption\"><strong>{0}</strong></div>" +
                "<p class=\"detail\">{1}</p>" +
                "<p class=\"detail\"><div {2}=\"0\"></div></p>" +
                "</body></html>",
                this.Title,
                this.Description,
                DesignerRegion.DesignerRegionAttributeName);
        }

        #endregion Methods
    }
}
