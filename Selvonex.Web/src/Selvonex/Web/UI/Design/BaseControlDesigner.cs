/*
 * Gives plain controls a fixed design-time preview of a bold title and a description, both
 * supplied by derived designers, in place of a rendering of the control.
 */
using System.Globalization;
using System.Web.UI;
using System.Web.UI.Design;

namespace Selvonex.Web.UI.Design
{
    public abstract class BaseControlDesigner<T> : ControlDesigner where T : Control
    {
        #region Properties

        protected T Component
        {
            get
            {
                // Casts the designed component to T; a control of another type throws
                // InvalidCastException.
                return (T)base.Component;
            }
        }

        protected abstract string Title { get; }
        protected abstract string Description { get; }

        #endregion Properties

        #region Methods

        public override string GetDesignTimeHtml()
        {
            // Doubled braces are literal CSS braces for string.Format, which fills {0} with Title
            // and {1} with Description without encoding; the invariant culture keeps formatting
            // independent of the designer's locale.
            return string.Format(CultureInfo.InvariantCulture, "<html><head><style>body{{margin:10px 10px;font-family:Verdana;font-size:8pt;padding:0px;}}div.caption{{padding: 3px 3px 3px 3px;}}p.detail{{font-size:7.5pt;padding: 0px 0px 3px 20px;}}html,body{{overflow-y:hidden;overflow-x:hidden;overflow:hidden}}.cbox{{width:200px;height:25px;border-style:dotted;border-width:1px;clear:none;display:inline;float:none;}}.cl{{display:inline;clear:none;float:none;vertical-align:middle;line-height:25px;}}.row{{clear:none;display:inline;float:none;height:0;width:4px;}}.r1{{background-color:#fcfcf0;border-color:#d87801;border-style:solid;border-width:1px;color:#000000;padding:0;margin:0;}}.c4{{width:34%;margin-right:5px;vertical-align:middle;text-align:right;}}</style></head><body>" +
                "<div class=\"caption\"><strong>{0}</strong></div>" +
                "<p class=\"detail\">{1}</p>" +
                "</body></html>", this.Title, this.Description);
        }

        #endregion Methods
    }
}
