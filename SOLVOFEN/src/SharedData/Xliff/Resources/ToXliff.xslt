<?xml version="1.0" encoding="utf-8"?>
<!-- Turns a skeleton into XLIFF 1.1: groups with child groups become group elements, each leaf
     group a trans-unit with its value as source and target. The width limits and the altevia
     attributes go along; with storeSkeleton the skeleton is kept in the header. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:xlf="urn:oasis:names:tc:xliff:document:1.1"
                xmlns:altevia="urn:evtarex:xliff"
                xmlns="urn:oasis:names:tc:xliff:document:1.1"
                exclude-result-prefixes="xlf">
  <xsl:output method="xml" indent="no" omit-xml-declaration="yes"/>
  <xsl:param name="storeSkeleton" select="false()"/>

  <xsl:template match="/xlf:xliff">
    <xliff version="1.1">
      <xsl:for-each select="xlf:file">
        <file original="{@original}" source-language="{@source-language}" target-language="{@target-language}" datatype="{@datatype}">
          <header>
            <xsl:if test="$storeSkeleton">
              <skl>
                <internal-file form="application/xml">
                  <xsl:copy-of select="/xlf:xliff"/>
                </internal-file>
              </skl>
            </xsl:if>
            <xsl:apply-templates select="xlf:header/*" mode="header"/>
          </header>
          <body>
            <xsl:apply-templates select="xlf:body/xlf:group"/>
          </body>
        </file>
      </xsl:for-each>
    </xliff>
  </xsl:template>

  <xsl:template match="xlf:*" mode="header">
    <xsl:element name="{local-name()}">
      <xsl:copy-of select="@*"/>
      <xsl:apply-templates select="*" mode="header"/>
    </xsl:element>
  </xsl:template>

  <xsl:template match="*" mode="header">
    <xsl:copy-of select="."/>
  </xsl:template>

  <xsl:template match="xlf:group[skeleton/xlf:group]">
    <group resname="{@resname}">
      <xsl:copy-of select="@maxwidth|@size-unit|@altevia:*"/>
      <xsl:apply-templates select="skeleton/xlf:group"/>
    </group>
  </xsl:template>

  <xsl:template match="xlf:group">
    <trans-unit id="{@id}" resname="{@resname}">
      <xsl:copy-of select="@maxwidth|@size-unit|@altevia:*"/>
      <source>
        <xsl:copy-of select="skeleton/node()[not(self::fieldlist)]"/>
      </source>
      <target>
        <xsl:copy-of select="skeleton/node()[not(self::fieldlist)]"/>
      </target>
    </trans-unit>
  </xsl:template>
</xsl:stylesheet>
