<?xml version="1.0" encoding="utf-8"?>
<!-- Turns XLIFF 1.1 back into the document form that XliffLibrary.FromXliff reads: the file's
     languages and original name, the tool info, and for each group and trans-unit an xlf:group
     with its width limits, altevia attributes and a skeleton holding the child groups or the
     value (the target, or the source when there is no target). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:xlf="urn:oasis:names:tc:xliff:document:1.1"
                xmlns:altevia="urn:evtarex:xliff">
  <xsl:output method="xml" indent="no" omit-xml-declaration="yes"/>

  <xsl:template match="/">
    <xlf:xliff version="1.1">
      <xsl:for-each select="xlf:xliff/xlf:file">
        <xlf:file datatype="xml" original="{@original}" source-language="{@source-language}" target-language="{@target-language}">
          <xlf:header>
            <xsl:for-each select="xlf:header/xlf:tool">
              <xlf:tool>
                <xsl:copy-of select="@*"/>
                <xsl:for-each select="altevia:value">
                  <altevia:value name="{@name}">
                    <xsl:value-of select="."/>
                  </altevia:value>
                </xsl:for-each>
              </xlf:tool>
            </xsl:for-each>
          </xlf:header>
          <xlf:body>
            <xsl:apply-templates select="xlf:body/xlf:group|xlf:body/xlf:trans-unit"/>
          </xlf:body>
        </xlf:file>
      </xsl:for-each>
    </xlf:xliff>
  </xsl:template>

  <xsl:template match="xlf:group">
    <xlf:group resname="{@resname}">
      <xsl:call-template name="attributes"/>
      <skeleton>
        <xsl:apply-templates select="xlf:group|xlf:trans-unit"/>
      </skeleton>
    </xlf:group>
  </xsl:template>

  <xsl:template match="xlf:trans-unit">
    <xsl:variable name="value" select="xlf:target[1]|xlf:source[not(../xlf:target)]"/>
    <xlf:group resname="{@resname}">
      <xsl:call-template name="attributes"/>
      <skeleton>
        <xsl:choose>
          <xsl:when test="$value/*">
            <xsl:copy-of select="$value/node()[not(self::text()[normalize-space() = ''])]"/>
          </xsl:when>
          <xsl:otherwise>
            <xsl:value-of select="$value"/>
          </xsl:otherwise>
        </xsl:choose>
      </skeleton>
    </xlf:group>
  </xsl:template>

  <xsl:template name="attributes">
    <xsl:for-each select="@maxwidth|@size-unit">
      <xsl:attribute name="{local-name()}">
        <xsl:value-of select="."/>
      </xsl:attribute>
    </xsl:for-each>
    <xsl:for-each select="@altevia:*">
      <xsl:attribute name="altevia:{local-name()}">
        <xsl:value-of select="."/>
      </xsl:attribute>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
