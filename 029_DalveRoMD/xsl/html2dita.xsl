<?xml version="1.0" encoding="UTF-8"?>
<!-- html2dita for the DITA export (html2dita_xsl): the renderer hands over each HTML block, or an
     inline tag with its content, wrapped in html/body; this turns it into DITA topic elements.
     An element not named here gives its content alone. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes"/>

  <xsl:template match="/">
    <xsl:apply-templates select="(//body)[1]/node()"/>
  </xsl:template>

  <!-- blocks -->
  <xsl:template match="p"><p><xsl:apply-templates/></p></xsl:template>
  <xsl:template match="div"><div><xsl:apply-templates/></div></xsl:template>
  <xsl:template match="h1|h2|h3|h4|h5|h6">
    <p outputclass="{local-name()}"><b><xsl:apply-templates/></b></p>
  </xsl:template>
  <xsl:template match="blockquote"><lq><xsl:apply-templates/></lq></xsl:template>
  <xsl:template match="pre[code]"><codeblock><xsl:apply-templates select=".//text()"/></codeblock></xsl:template>
  <xsl:template match="pre"><pre><xsl:apply-templates select=".//text()"/></pre></xsl:template>
  <xsl:template match="ul"><ul><xsl:apply-templates select="li"/></ul></xsl:template>
  <xsl:template match="ol"><ol><xsl:apply-templates select="li"/></ol></xsl:template>
  <xsl:template match="li"><li><xsl:apply-templates/></li></xsl:template>
  <xsl:template match="dl">
    <dl>
      <xsl:for-each select="dt">
        <dlentry>
          <dt><xsl:apply-templates/></dt>
          <dd><xsl:apply-templates select="following-sibling::*[1][self::dd]/node()"/></dd>
        </dlentry>
      </xsl:for-each>
    </dl>
  </xsl:template>
  <xsl:template match="table"><simpletable><xsl:apply-templates select=".//tr"/></simpletable></xsl:template>
  <xsl:template match="tr[th and not(td)]"><sthead><xsl:apply-templates select="th"/></sthead></xsl:template>
  <xsl:template match="tr"><strow><xsl:apply-templates select="td|th"/></strow></xsl:template>
  <xsl:template match="td|th"><stentry><xsl:apply-templates/></stentry></xsl:template>

  <!-- inlines -->
  <xsl:template match="b|strong"><b><xsl:apply-templates/></b></xsl:template>
  <xsl:template match="i|em"><i><xsl:apply-templates/></i></xsl:template>
  <xsl:template match="u|ins"><u><xsl:apply-templates/></u></xsl:template>
  <xsl:template match="s|strike|del"><line-through><xsl:apply-templates/></line-through></xsl:template>
  <xsl:template match="sub"><sub><xsl:apply-templates/></sub></xsl:template>
  <xsl:template match="sup"><sup><xsl:apply-templates/></sup></xsl:template>
  <xsl:template match="code"><codeph><xsl:apply-templates/></codeph></xsl:template>
  <xsl:template match="span"><ph><xsl:apply-templates/></ph></xsl:template>
  <xsl:template match="a[@href]">
    <xref>
      <xsl:attribute name="href"><xsl:call-template name="text"><xsl:with-param name="s" select="@href"/></xsl:call-template></xsl:attribute>
      <xsl:apply-templates/>
    </xref>
  </xsl:template>
  <xsl:template match="img">
    <image href="{@src}">
      <xsl:if test="@alt"><alt><xsl:value-of select="@alt"/></alt></xsl:if>
    </image>
  </xsl:template>
  <xsl:template match="br"><xsl:text>&#10;</xsl:text></xsl:template>

  <!-- The HTML reader hands text over with its entities still in it; the common ones are decoded. -->
  <xsl:template match="text()" name="text">
    <xsl:param name="s" select="."/>
    <xsl:choose>
      <xsl:when test="contains($s, '&amp;')">
        <xsl:variable name="rest" select="substring-after($s, '&amp;')"/>
        <xsl:value-of select="substring-before($s, '&amp;')"/>
        <xsl:choose>
          <xsl:when test="starts-with($rest, 'amp;')">&amp;</xsl:when>
          <xsl:when test="starts-with($rest, 'lt;')">&lt;</xsl:when>
          <xsl:when test="starts-with($rest, 'gt;')">&gt;</xsl:when>
          <xsl:when test="starts-with($rest, 'quot;')">"</xsl:when>
          <xsl:when test="starts-with($rest, 'apos;') or starts-with($rest, '#39;')">'</xsl:when>
          <xsl:when test="starts-with($rest, 'nbsp;')">&#160;</xsl:when>
          <xsl:otherwise>&amp;</xsl:otherwise>
        </xsl:choose>
        <xsl:call-template name="text">
          <xsl:with-param name="s">
            <xsl:choose>
              <xsl:when test="starts-with($rest, 'amp;') or starts-with($rest, 'lt;') or starts-with($rest, 'gt;')
                              or starts-with($rest, 'quot;') or starts-with($rest, 'apos;') or starts-with($rest, '#39;')
                              or starts-with($rest, 'nbsp;')">
                <xsl:value-of select="substring-after($rest, ';')"/>
              </xsl:when>
              <xsl:otherwise><xsl:value-of select="$rest"/></xsl:otherwise>
            </xsl:choose>
          </xsl:with-param>
        </xsl:call-template>
      </xsl:when>
      <xsl:otherwise><xsl:value-of select="$s"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- dropped -->
  <xsl:template match="hr|head|script|style|comment()"/>
</xsl:stylesheet>
