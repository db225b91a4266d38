<?xml version="1.0" encoding="utf-8"?>
<!-- Print list of the mandates the SEPA wizard set up. Input: root/Date, root/Company, root/MandateList/MandateItem
     with MandateNumber, ContactNumber, CompanyName, FirstName, LastName, Created, ValidUntil, MandateStatus. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/root">
    <html>
      <head>
        <title>SEPA-Mandate</title>
        <style>
          body { font-family: Tahoma, sans-serif; font-size: 9pt; }
          table { border-collapse: collapse; width: 100%; }
          th, td { border: 1px solid #808080; padding: 2px 4px; text-align: left; }
        </style>
      </head>
      <body>
        <h2>SEPA-Mandate <xsl:value-of select="Company" /></h2>
        <p>Stand: <xsl:value-of select="Date" /></p>
        <table>
          <tr>
            <th>Mandatsreferenz</th><th>Kd.-Nr.</th><th>Firma</th><th>Vorname</th><th>Name</th><th>Erstellt am</th><th>Gültig bis</th><th>Status</th>
          </tr>
          <xsl:for-each select="MandateList/MandateItem">
            <tr>
              <xsl:for-each select="*">
                <td><xsl:value-of select="." disable-output-escaping="yes" /></td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
