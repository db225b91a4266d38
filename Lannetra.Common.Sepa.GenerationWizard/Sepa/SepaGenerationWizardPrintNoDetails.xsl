<?xml version="1.0" encoding="utf-8"?>
<!-- Print list of the IBAN + BIC generation wizard without details: one table per list and owner. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="/root">
    <html>
      <head>
        <meta charset="utf-8"/>
        <title>IBAN + BIC</title>
        <style>body{font-family:Tahoma,sans-serif;font-size:10pt} table{border-collapse:collapse;margin-bottom:12px} th,td{border:1px solid #999;padding:2px 6px;text-align:left} th{background:#ddd}</style>
      </head>
      <body>
        <h1>IBAN + BIC: <xsl:value-of select="Company"/></h1>
        <p><xsl:value-of select="Date"/></p>
        <xsl:for-each select="OwnerLists/OwnerList[OwnerItem]">
          <xsl:variable name="corrected" select="ContentType = 6 or ContentType = 7 or ContentType = 8"/>
          <h2><xsl:value-of select="ContentTypeText"/></h2>
          <xsl:for-each select="OwnerItem">
            <h3><xsl:value-of select="Owner"/></h3>
            <table>
              <tr><th>Kontoinhaber</th><th>Bankname</th><th>BLZ</th><th>Kontonummer</th><th>IBAN</th><th>BIC</th><xsl:if test="$corrected"><th>Korrigierte IBAN</th><th>Korrigierte BIC</th></xsl:if></tr>
              <xsl:for-each select="BankDataItem">
                <tr>
                  <td><xsl:value-of select="Accountholder"/></td>
                  <td><xsl:value-of select="BankName"/></td>
                  <td><xsl:value-of select="BankCode"/></td>
                  <td><xsl:value-of select="AccountNumber"/></td>
                  <td><xsl:value-of select="Iban"/></td>
                  <td><xsl:value-of select="Bic"/></td>
                  <xsl:if test="$corrected"><td><xsl:value-of select="CorrectedIban"/></td><td><xsl:value-of select="CorrectedBic"/></td></xsl:if>
                  
                </tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
