<?xml version="1.0" encoding="utf-8"?>
<!-- Builds the skeleton of an XliffDocument: the document as it is, with each translatable leaf
     group (a group without child groups) numbered in document order by an id attribute. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:xlf="urn:oasis:names:tc:xliff:document:1.1">
  <xsl:output method="xml" indent="no" omit-xml-declaration="yes"/>

  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>

  <xsl:template match="xlf:group[not(skeleton/xlf:group)]">
    <xsl:copy>
      <xsl:attribute name="id">
        <xsl:number level="any" count="xlf:group[not(skeleton/xlf:group)]"/>
      </xsl:attribute>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
