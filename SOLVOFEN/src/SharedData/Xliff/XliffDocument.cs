/*
 * Holds the language pair, ID, tool key/value entries and groups of an XLIFF 1.1 document, and
 * ToString renders them into one XML string by filling the template below. Each call stamps the
 * current UTC time, so repeated calls can differ.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using Selvonex.Core.ExtensionMethods;

namespace SOLVOFEN.SharedData.Xliff
{
	public sealed class XliffDocument
	{
		private static readonly CultureInfo _defaultCulture = new CultureInfo("en-US");

		public XliffDocument()
		{
			// Each instance gets its own clone of the shared en-US culture, so changing one
			// document's culture object leaves the static default untouched.
			SourceLanguage = (CultureInfo)_defaultCulture.Clone();
			TargetLanguage = (CultureInfo)_defaultCulture.Clone();
		}

		public CultureInfo SourceLanguage { get; set; }

		public CultureInfo TargetLanguage { get; set; }

		public String ID { get; set; }

		public Dictionary<String, String> ToolInfo
		{
			get { return _toolInfo; }
		}

		/// <summary>
		/// The placeholders are filled as follows: {0} and {1} take culture names such as en-US,
		/// {2:s} takes a sortable timestamp, {3} takes the tool entries, {4} takes the rendered
		/// groups and {5} takes the escaped ID.
		/// </summary>
		private const String XLIFF = @"<xlf:xliff version=""1.1"" xmlns:xlf=""urn:oasis:names:tc:xliff:document:1.1"" xmlns:altevia=""urn:evtarex:xliff"">
	<xlf:file datatype=""xml"" original=""{5}"" source-language=""{0}"" target-language=""{1}"">
		<xlf:header>
			<xlf:phase-group>
				<xlf:phase phase-name=""Creation"" process-name=""Extraction"" tool-id=""ALTEVIA-TranslationServicesConnector"" date=""{2:s}"" />
			</xlf:phase-group>
			<xlf:tool tool-id=""ALTEVIA-TranslationServicesConnector"" tool-name=""ALTEVIA-TranslationServicesConnector"" tool-company=""ALTEVIA-TranslationServicesConnector"">{3}</xlf:tool>
		</xlf:header>
		<xlf:body>{4}</xlf:body>
	</xlf:file>
</xlf:xliff>";

		private readonly Dictionary<String, String> _toolInfo = new Dictionary<String, String>();
		private readonly XliffGroupList _groups = new XliffGroupList();

		public XliffGroupList Groups
		{
			get { return _groups; }
		}

		public override string ToString()
		{
			// A language property set to null falls back to en-US here rather than failing when
			// Name is read.
			var sourceLanguage = SourceLanguage ?? _defaultCulture;
			var targetLanguage = TargetLanguage ?? _defaultCulture;
			var toolInfo = new StringBuilder();

			foreach (var entry in _toolInfo)
			{
				// Keys and values are escaped for XML, while the group strings below are appended
				// exactly as their ToString returns them.
				toolInfo.AppendFormat(@"<altevia:value name=""{0}"">{1}</altevia:value>", SecurityElement.Escape(entry.Key), SecurityElement.Escape(entry.Value));
			}

			var groups = new StringBuilder();

			foreach (var group in _groups)
			{
				groups.Append(group.ToString());
			}

			return XLIFF.FormatInvariant(sourceLanguage.Name, targetLanguage.Name, DateTime.UtcNow, toolInfo, groups, SecurityElement.Escape(ID));
		}
	}
}
