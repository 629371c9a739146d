namespace dk.gov.oiosi.client.ui.Messages
{
	/// <summary>
	/// Names the StyleSheets resources: the XSLT texts defaultss (any XML document as readable
	/// HTML) and errorss (an &lt;error&gt;&lt;header/&gt;&lt;description/&gt;&lt;/error&gt; document), which
	/// XHTMLviewer reads through a ResourceManager for this type.
	/// </summary>
	internal class StyleSheets
	{
	}
}
