/*
 * Shows a message document as HTML in an embedded WebBrowser. ShowMessage looks up the stylesheet
 * for the message's document type, copies the HtmlDependencies folder into the user's temp
 * directory, and loads the XSLT. If one of four exception types is thrown, it falls back to the
 * embedded "defaultss" stylesheet. ShowMessageTransform writes the output to a new uniquely named
 * file under temp\html, navigates to it and records the path, and the finalizer deletes the
 * recorded files. Errors are shown by ShowErrorMessage, which transforms a small error XML with
 * the embedded "errorss" stylesheet and falls back to showing the raw XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.gov.oiosi.communication.configuration;
using dk.gov.oiosi.configuration;

namespace dk.gov.oiosi.client.ui.Messages
{
	public class XHTMLviewer : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Looked for in the parent of the stylesheet's folder. Its contents go into the temporary
		/// directory that also holds the html output folder.
		/// </summary>
		const string _htmlDependenciesDirectoryName = "HtmlDependencies";

		private System.Windows.Forms.WebBrowser browser;

		// Create a MemoryStream.
		System.IO.MemoryStream _stream;

		/// <summary>
		/// The user's temp path: the target for the dependency copy and the parent of the html
		/// output folder.
		/// </summary>
		private readonly DirectoryInfo _temporaryDirectory;
		/// <summary>
		/// Every HTML file written by ShowMessageTransform. The finalizer deletes them.
		/// </summary>
		private readonly List<string> _temporaryFilePaths;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public XHTMLviewer()
		{
			InitializeComponent();
			this._temporaryDirectory = new DirectoryInfo(Path.GetTempPath());
			this._temporaryFilePaths = new List<string>(1);
		}

		/// <summary>
		/// Runs when the garbage collector finalizes the control. Missing files are skipped, and
		/// the first exception ends the loop.
		/// </summary>
		~XHTMLviewer()
		{
			try
			{
				foreach (string tempPath in this._temporaryFilePaths)
				{
					if (!File.Exists(tempPath))
					{
						continue;
					}
					File.Delete(tempPath);
				}
			}
			catch (Exception)
			{
				// Cannot delete the temp files. They will not be created again
				// because of their unique name, so future deletion and viewing
				// of the documents will not be affected.
				// The temp path is specific for the user and will automatically
				// be cleaned up by the operating system.
				return;
			}
		}

		public void ShowMessage(UIMessage message)
		{
			// Here the document size is checked, because as of .net version 2.0 the WebBrowser control
			// only supports viewing documents less than or equal to 10.485.760 bytes.
			if (message.DocumentSize > 10485760)
			{
				// A document of exactly 10485760 bytes is still shown. One byte more shows this
				// page, and no stylesheet is loaded.
				ShowErrorMessage("The document is too large to be shown", "Sorry the document selected is too large to be shown. It must be less than or equal to 10MB in size to be shown.");
				return;
			}

			// Replaced by the embedded fallback when one of the caught exceptions is thrown.
			XslCompiledTransform transform = new XslCompiledTransform();
			FileInfo documentFile = new FileInfo(message.DocumentPath);

			try
			{
				Guid documentTypeGuid = message.DocumentTypeId;
				DocumentTypeCollectionConfig docTypeConfigCollection =
					ConfigurationHandler
						.GetConfigurationSection<DocumentTypeCollectionConfig>();

				DocumentTypeConfig docTypeConfig;

				// For an unknown type id the message re-derives its id once, and the lookup is
				// tried again with GetDocumentType.
				if (docTypeConfigCollection.TryGetDocumentType(
					documentTypeGuid, out docTypeConfig) == false)
				{
					message.UpdateDocumentTypeId();

					documentTypeGuid = message.DocumentTypeId;

					docTypeConfig = docTypeConfigCollection.GetDocumentType(
						documentTypeGuid);
				}

				XsltSettings settings = XsltSettings.Default;
				// Lets the stylesheet load further XML documents through the XmlUrlResolver passed
				// to Load.
				settings.EnableDocumentFunction = true;

				XmlUrlResolver urlResolver = new XmlUrlResolver();

				string resourceBasePath =
					System.Configuration.ConfigurationManager.AppSettings["ResourceBasePath"];

				string xsltFilepath;

				// The StylesheetPath is resolved against the ResourceBasePath app setting when one
				// is set, or else against the application base directory.
				if (string.IsNullOrEmpty(resourceBasePath))
				{
					xsltFilepath = Path.Combine(
						AppDomain.CurrentDomain.BaseDirectory,
						docTypeConfig.StylesheetPath);
				}
				else
				{
					xsltFilepath = Path.Combine(
						resourceBasePath, docTypeConfig.StylesheetPath);
				}

				// Locate StylesheetDependencies relative to the xslt file
				FileInfo xsltFileInfo = new FileInfo(xsltFilepath);
				// For example, a stylesheet at C:\res\xslt\Invoice.xsl takes its dependencies from
				// C:\res\HtmlDependencies.
				DirectoryInfo documentSourceDirectory = new DirectoryInfo(
					xsltFileInfo.Directory.Parent.FullName + Path.DirectorySeparatorChar
					+ _htmlDependenciesDirectoryName);

				// Runs before Load, so the copy still happens if the stylesheet file then fails to
				// load.
				this.CopyDirectoryRecursively(
					documentSourceDirectory, this._temporaryDirectory);

				// Dokument type configured and found
				transform.Load(xsltFilepath, settings, urlResolver);
			}
			catch (NoDocumentTypeFoundException)
			{
				transform = GetXsltDocument("defaultss");
			}
			catch (FileNotFoundException)
			{
				transform = GetXsltDocument("defaultss");
			}
			catch (DirectoryNotFoundException)
			{
				transform = GetXsltDocument("defaultss");
			}
			catch (ArgumentException)
			{
				transform = GetXsltDocument("defaultss");
			}
			// Runs for both the configured stylesheet and the fallback.
			ShowMessageTransform(documentFile, transform);
		}

		/// <summary>
		/// Dynamically copies every directory and file given by the source DirectoryInfo.
		/// </summary>
		/// <param name="source">All directories + files in this DirectoryInfo will be copied.</param>
		/// <param name="target">Files and directories will be copied to the this Uri.</param>
		void CopyDirectoryRecursively(DirectoryInfo source, DirectoryInfo target)
		{
			// A missing source folder copies nothing and raises no error.
			if (!source.Exists)
			{
				return;
			}
			if (!target.Exists)
			{
				target.Create();
			}
			foreach (FileInfo file in source.GetFiles())
			{
				string destinationFilePath = target.FullName + Path.DirectorySeparatorChar + file.Name;
				FileInfo destinationFileInfo = new FileInfo(destinationFilePath);
				// Existing files are never overwritten, so showing the document again copies only
				// files that are new.
				if (!destinationFileInfo.Exists)
				{
					file.CopyTo(destinationFilePath);
				}
			}
			foreach(DirectoryInfo directory in source.GetDirectories())
			{
				DirectoryInfo destinationSubdirInfo = new DirectoryInfo(Path.Combine(target.FullName, directory.Name));
				CopyDirectoryRecursively(directory, destinationSubdirInfo);
			}
		}

		public void ShowMessageTransform(FileInfo documentFile, XslCompiledTransform transform)
		{
			try
			{
				if (!_temporaryDirectory.Exists)
				{
					_temporaryDirectory.Create();
				}

				DirectoryInfo temporaryTransformDirectory = new DirectoryInfo(
					_temporaryDirectory.FullName + "html"
					+ Path.DirectorySeparatorChar);
				if (!temporaryTransformDirectory.Exists)
				{
					temporaryTransformDirectory.Create();
				}

				// A new GUID each time means each render writes a new file instead of replacing
				// the old one.
				string temporaryFilePath = temporaryTransformDirectory.FullName + "temp"
					+ Guid.NewGuid().ToString() + ".html";

				transform.Transform(documentFile.FullName, temporaryFilePath);
				this._temporaryFilePaths.Add(temporaryFilePath);

				this.browser.Navigate(temporaryFilePath);
			}
			catch (Exception e)
			{
				// Any failure in creating the folder, transforming or navigating is shown as an
				// error page with the exception's message and stack trace.
				ShowErrorMessage(e.Message, e.StackTrace);
			}
		}

		public void Clear()
		{
			this.browser.DocumentText = "";
		}

		public void Print()
		{
			this.browser.ShowPrintDialog();
		}

		public void ShowErrorMessage(string header, string description)
		{
			string xmlfile = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
			// SecurityElement.Escape turns characters such as <, > and & into entities, so
			// arbitrary text keeps the XML well formed.
			xmlfile = xmlfile + "<error><header>" + System.Security.SecurityElement.Escape(header) + "</header><description>" + System.Security.SecurityElement.Escape(description) + "</description></error>";

			XmlDocument doc = new XmlDocument();

			// A new stream is made on each call and kept in a field, because the browser reads
			// DocumentStream after it is assigned.
			_stream = new System.IO.MemoryStream();

			try
			{
				doc.LoadXml(xmlfile);

				XslCompiledTransform transform = GetXsltDocument("errorss");
				transform.Transform(doc, null, _stream);

				ShowStream();
			}
			catch (Exception)
			{
				// If the error stylesheet fails, the raw error XML is written from the start of
				// the stream and shown instead.
				_stream.Position = 0;
				doc.Save(_stream);
				ShowStream();
			}

		}

		private void ShowStream()
		{
			// Rewound so the browser reads the stream from its first byte.
			_stream.Position = 0;
			browser.DocumentStream = _stream;
		}

		private XslCompiledTransform GetXsltDocument(string name)
		{
			// The stylesheet text is a string resource of StyleSheets, looked up by name and
			// parsed as XML before it is loaded.
			string resourceString = (string)new ResourceManager(typeof(StyleSheets)).GetObject(name);

			XmlDocument stylesheetDocument = new XmlDocument();
			stylesheetDocument.LoadXml(resourceString);
			XslCompiledTransform stylesheetTransform = new XslCompiledTransform();
			stylesheetTransform.Load(stylesheetDocument);
			return stylesheetTransform;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent() {
			this.browser = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// browser
			// 
			this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browser.Location = new System.Drawing.Point(0, 0);
			this.browser.MinimumSize = new System.Drawing.Size(20, 20);
			this.browser.Name = "browser";
			this.browser.Size = new System.Drawing.Size(150, 150);
			this.browser.TabIndex = 0;
			// 
			// XHTMLviewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.browser);
			this.Name = "XHTMLviewer";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
