/*
 * Tests the XLIFF library. Page builds a sample document with a title group, and a body that nests
 * an HTML group and a text group. ToXliff and FromXliff must carry the IDs, languages, tool info,
 * size limits, attributes and translated targets across, with the skeleton either inside the
 * header or returned apart. LoadXml and LoadHtml turn markup into group values, and RemoteDocument
 * packs a document, a string or a file into named bytes.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SOLVOFEN.SharedData.POCOs;
using SOLVOFEN.SharedData.Xliff;
using Xunit;

public class XliffTests
{
    private static XliffDocument Page()
    {
        // The ID, both languages and the tool info are all checked after the round trip.
        var document = new XliffDocument { ID = "page-7", SourceLanguage = new CultureInfo("en"), TargetLanguage = new CultureInfo("de") };
        document.ToolInfo["contentType"] = "StandardPage";
        // The value holds & and < to prove escaping, and MaxSize, SizeUnit and the extra "type"
        // attribute must survive too.
        var title = new XliffGroup("PageName", "Hello & <welcome>") { MaxSize = 40, SizeUnit = XliffSizeUnit.Pixel };
        title.AdditionalAttributes["type"] = "String";
        document.Groups.Add(title);
        var body = new XliffGroup("MainBody");
        body.Children.Add(XliffGroup.LoadHtml("Html", "<p>Intro <b>text</b></p>"));
        body.Children.Add(new XliffGroup("Teaser", "Short"));
        document.Groups.Add(body);
        return document;
    }

    private static XmlNamespaceManager Names(XmlDocument xliff)
    {
        var names = new XmlNamespaceManager(xliff.NameTable);
        // XPath matches namespaced elements only through a bound prefix; a bare name would find
        // only elements in no namespace.
        names.AddNamespace("x", "urn:oasis:names:tc:xliff:document:1.1");
        return names;
    }

    [Fact]
    public void ToXliffThenFromXliff_BringsTheTranslatedTargetsBack()
    {
        var xliff = new XmlDocument();
        xliff.LoadXml(XliffLibrary.ToXliff(Page()));
        var names = Names(xliff);
        // Only the leaf groups PageName, Html and Teaser become units, giving 3; MainBody only
        // holds children.
        Assert.Equal(3, xliff.SelectNodes("//x:body//x:trans-unit", names).Count);
        Assert.NotNull(xliff.SelectSingleNode("//x:header/x:skl", names));
        // Editing a target plays the part of a translator, and FromXliff must return that text as
        // the group's Value.
        xliff.SelectSingleNode("//x:trans-unit[@resname='PageName']/x:target", names).InnerText = "Hallo & <Willkommen>";

        var back = XliffLibrary.FromXliff(xliff.OuterXml);

        Assert.Equal("page-7", back.ID);
        Assert.Equal("en", back.SourceLanguage.Name);
        Assert.Equal("de", back.TargetLanguage.Name);
        Assert.Equal("StandardPage", back.ToolInfo["contentType"]);
        var title = back.Groups["PageName"];
        Assert.Equal("Hallo & <Willkommen>", title.Value);
        Assert.Equal(40, title.MaxSize);
        Assert.Equal(XliffSizeUnit.Pixel, title.SizeUnit);
        Assert.Equal("String", title.AdditionalAttributes["type"]);
        Assert.Equal("Short", back.Groups["MainBody"].Children["Teaser"].Value);
        // The HTML value comes back wrapped in an html root element.
        Assert.Equal("<html><p>Intro <b>text</b></p></html>", back.Groups["MainBody"].Children["Html"].Value);

        var marked = Page();
        // An ID and a tool-info value full of markup characters must be escaped on the way out and
        // restored on the way in.
        marked.ID = "Q&A \"<1>\"";
        marked.ToolInfo["source"] = "Tom & Jerry <b>";
        back = XliffLibrary.FromXliff(XliffLibrary.ToXliff(marked));
        Assert.Equal("Q&A \"<1>\"", back.ID);
        Assert.Equal("Tom & Jerry <b>", back.ToolInfo["source"]);
    }

    [Fact]
    public void ToXliff_CanGiveTheSkeletonApart()
    {
        string skeleton;
        var xliff = new XmlDocument();
        // With the out overload, the skeleton is left out of the header and handed back as a
        // separate string.
        xliff.LoadXml(XliffLibrary.ToXliff(Page(), out skeleton));

        Assert.Null(xliff.SelectSingleNode("//x:header/x:skl", Names(xliff)));
        Assert.Contains("resname=\"PageName\"", skeleton);
        // The targets can still be read without the skeleton.
        Assert.Equal("Short", XliffLibrary.FromXliff(xliff.OuterXml).Groups["MainBody"].Children["Teaser"].Value);
    }

    [Fact]
    public void LoadXml_KeepsMarkupAndFallsBackToTextWhenMalformed()
    {
        // Well-formed XML is kept as markup, with its single-quoted attribute written in double
        // quotes. Malformed XML falls back to a CDATA section of the raw text.
        Assert.Contains("<skeleton><a x=\"1\">v</a></skeleton>", XliffGroup.LoadXml("g", "<a x='1'>v</a>").ToString());
        Assert.Contains("<skeleton><![CDATA[<a>v</b>]]></skeleton>", XliffGroup.LoadXml("g", "<a>v</b>").ToString());
        Assert.Equal(string.Empty, XliffGroup.LoadXml("g", "").Value);
    }

    [Fact]
    public void LoadHtml_MakesWellFormedXmlOfAnyHtml()
    {
        // Void elements come out self-closed, and unclosed paragraphs are closed where the next
        // one starts.
        Assert.Equal("<html><p>a<br /></p></html>", XliffGroup.LoadHtml("g", "<p>a<br></p>").Value);
        Assert.Equal("<html><p>one</p><p>two &amp; three</p></html>", XliffGroup.LoadHtml("g", "<p>one<p>two &amp; three").Value);
        Assert.Equal("<html></html>", XliffGroup.LoadHtml("g", "").Value);
        // Named entities become characters, while &lt; and &gt; stay escaped so the result is
        // still XML.
        Assert.Equal("<html><p>a\u00A0b © &lt;c&gt;</p></html>", XliffGroup.LoadHtml("g", "<p>a&nbsp;b &copy; &lt;c&gt;</p>").Value);
        // An input that already has an html root keeps it without a second wrapper, and the
        // doctype is dropped.
        Assert.Equal("<html><body><p>x</p></body></html>", XliffGroup.LoadHtml("g", "<!DOCTYPE html><html><body><p>x</p></body></html>").Value);
    }

    [Fact]
    public void RemoteDocument_IsBuiltFromAnXliffDocumentAStringOrAFile()
    {
        var fromXliff = new RemoteDocument(Page(), "page");
        // The file name is the document ID plus ".xml", and the contents are the XLIFF text in
        // UTF-8.
        Assert.Equal("page-7.xml", fromXliff.FileName);
        Assert.Equal("page-7", XliffLibrary.FromXliff(Encoding.UTF8.GetString(fromXliff.Contents)).ID);

        var fromString = new RemoteDocument("doc-1", "text", "Grüße");
        Assert.Equal("doc-1.xml", fromString.FileName);
        Assert.Equal("Grüße", Encoding.UTF8.GetString(fromString.Contents));

        var file = new FileInfo(Path.GetTempFileName());
        // 150000 bytes whose values wrap through 0 to 255, so a file larger than one small buffer
        // is read whole.
        var bytes = Enumerable.Range(0, 150000).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(file.FullName, bytes);
        var fromFile = new RemoteDocument("doc-2", "binary", file);
        Assert.Equal(file.Name, fromFile.FileName);
        Assert.Equal(bytes, fromFile.Contents);

        // A missing file gives ArgumentException, and an empty ID gives ArgumentNullException.
        Assert.Throws<System.ArgumentException>(() => new RemoteDocument("doc-3", "binary", new FileInfo(file.FullName + ".missing")));
        Assert.Throws<System.ArgumentNullException>(() => new RemoteDocument("", "text", "x"));
    }
}
