<?xml version="1.0" encoding="utf-8"?>
<!-- Style of the complete document: each printed data in the order given, as its provider wrote it. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/">
    <html>
      <body>
        <xsl:for-each select="//DataToPrint[not(xsl:stylesheet)]">
          <div><xsl:copy-of select="node()" /></div>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
