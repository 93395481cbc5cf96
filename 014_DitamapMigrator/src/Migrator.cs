/*
 * Rewrites one ditamap so that titles given as attributes become child elements, then saves it
 * under a target folder. Run loads the file and passes every element to Inspect. Inspect removes
 * locktitle, title and navtitle attributes and queues navtitle values in fNavtitles. Update then
 * inserts the queued <navtitle> elements, and Save writes the file. fModified and fNavtitles carry
 * state from Inspect to Run, so Update and Save rely on Run's scan having happened first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.IO;

namespace DitamapMigrator
{
	public sealed class NavtitleItem
	{
		public XElement	Topicref { get; set; }
		public string	Navtitle { get; set; }
	}

	public class Migrator
	{
		private string		fSourceDir;
		private string		fDitamap;
		private string		fTargetDir;
		private XDocument	fDoc;
		/// <summary>
		/// Filled during the scan and used by Update, so the new navtitle elements are inserted
		/// only after the Descendants loop has finished.
		/// </summary>
		private IList<NavtitleItem>	fNavtitles	= new List<NavtitleItem>();
		bool	fModified;

		public Migrator( string srcDir, string srcFile, string tgtDir)
		{
			fSourceDir	= srcDir;
			fDitamap	= srcFile;
			fTargetDir	= tgtDir;
		}

		public Action<string>	Notify	{ get; set; }
		public Action<string>	Warn	{ get; set; }

		public void Run()
		{
			Notify( "load...");
			fDoc	= Load();

			Notify( "inspect...");
			foreach( var el in fDoc.Descendants())
			{
				Inspect( el);
			}

			// Nothing is written when no title or navtitle attribute was found.
			if( !fModified && fNavtitles.Count() == 0)
			{
				Notify( $"no need to update '{fDitamap}'");
			}
			else
			{
				Notify( "update <navtitle>...");
				Update();

				Save();
			}
		}

		private XDocument Load()
		{
			// The file's DTD is parsed, but with no resolver, external DTDs and entities are not
			// fetched.
			var	settings = new XmlReaderSettings
			{
				DtdProcessing	= DtdProcessing.Parse,
				XmlResolver		= null
			};
			using( var reader = XmlReader.Create( fDitamap, settings))
			{
				return XDocument.Load( reader);
			}
		}

		private void Inspect( XElement elem)
		{
			var	tid	= elem.Name.LocalName;
			var	attrs	= elem.Attributes();
			// locktitle is dropped from any element, whatever its name.
			var	locktitle = attrs.FirstOrDefault( a => a.Name.LocalName == "locktitle");
			if( locktitle != null)
			{
				locktitle.Remove();
			}
			if( tid == "map")
			{
				// On a map element, a title attribute becomes a first <title> child unless a
				// <title> child already exists; in both cases the attribute is removed.
				var	title_attr = attrs.FirstOrDefault( a => a.Name.LocalName == "title");
				if( title_attr != null)
				{
					var	title_elem = elem.Elements( "title").FirstOrDefault();
					if( title_elem == default( XElement))
					{
						// The value is trimmed and HTML-decoded, e.g. "A &amp; B" becomes "A & B".
						var	val = HttpUtility.HtmlDecode( title_attr.Value.Trim());
						title_elem = new XElement( "title", val);
						elem.AddFirst( title_elem);
					}
					if( title_attr != null)
					{
						fModified = true;
						title_attr.Remove();
					}
				}
			}

			var	navtitle_attr = attrs.FirstOrDefault( a => a.Name.LocalName == "navtitle");
			if( navtitle_attr != null)
			{
				var	nav	= navtitle_attr.Value.Trim();
				// A blank navtitle is not queued, but the attribute is still removed below.
				if( !string.IsNullOrEmpty( nav))
				{
					if( tid == "ditavalref")
					{
						// A ditavalref keeps its navtitle in ditavalmeta, and every other element
						// keeps it in topicmeta; a <navtitle> already there wins, and the
						// attribute value is dropped.
						if( elem.Elements( "ditavalmeta").FirstOrDefault()?.Elements( "navtitle")?.FirstOrDefault() == null)
						{
							var	item = new NavtitleItem();
							item.Topicref = elem;
							item.Navtitle = nav;

							fNavtitles.Add( item);
						}
					}
					else
					{
						if( elem.Elements( "topicmeta").FirstOrDefault()?.Elements( "navtitle")?.FirstOrDefault() == null)
						{
							var	item = new NavtitleItem();
							item.Topicref = elem;
							item.Navtitle = nav;

							fNavtitles.Add( item);
						}
					}
				}
			}
			if( navtitle_attr != null)
			{
				fModified = true;
				navtitle_attr.Remove();
			}
		}

		public void Update()
		{
			// Each item is applied on its own; a failing item is reported and the rest still run.
			foreach( var item in fNavtitles)
			{
				try
				{
					Update( item);
				}
				catch( Exception ex)
				{
					Warn( ex.Message);
				}
			}
		}

		public void Update( NavtitleItem item)
		{
			var	elem = item.Topicref;
			var	nav	= HttpUtility.HtmlDecode( item.Navtitle);
			if( elem.Name == "ditavalref")
			{
				// update ditavalref
				var	ditavalmeta = elem.Elements( "ditavalmeta").FirstOrDefault();
				// Without a ditavalmeta child, one is created that holds the navtitle; otherwise
				// the navtitle becomes its first child.
				if( ditavalmeta == null)
				{
					var	ditavalmeta2 = new XElement( "ditavalmeta",
												new XElement( "navtitle", nav));
					elem.AddFirst( ditavalmeta2);
				}
				else
				{
					var	navtitle = new XElement( "navtitle", nav);
					ditavalmeta.AddFirst( navtitle);
				}
			}
			else
			{
				// update topicref
				var	topicmeta = elem.Elements( "topicmeta").FirstOrDefault();
				// The same rule applies to topicmeta, which is placed as the element's first
				// child.
				if( topicmeta == null)
				{
					var	topicmeta2 = new XElement( "topicmeta",
												new XElement( "navtitle", nav));
					elem.AddFirst( topicmeta2);
				}
				else
				{
					var	navtitle = new XElement( "navtitle", nav);
					topicmeta.AddFirst( navtitle);
				}
			}
		}

		public void Save()
		{
			var	ditamapFilename = Path.GetFileName( fDitamap);
			var	fullpath = Path.Combine( fTargetDir, ditamapFilename);
			// A source folder keeps the path below it: source C:\src, map C:\src\a\b.ditamap and
			// target D:\out give folder D:\out\a\ and file D:\out\a\b.ditamap; without one, the
			// map goes to D:\out\b.ditamap.
			if( !string.IsNullOrEmpty( fSourceDir))
			{
				var	srcDir = fSourceDir + Path.DirectorySeparatorChar;
				var	srcFile = fDitamap.Replace( srcDir, "").Replace( ditamapFilename, "");
				Directory.CreateDirectory( Path.Combine( fTargetDir, srcFile));
				fullpath = Path.Combine( fTargetDir, fDitamap.Replace( srcDir, ""));
			}
			Notify( $"saving to {fullpath}...");
			// An empty internal subset is set to null so the saved DOCTYPE is written without one.
			if( fDoc.DocumentType != null && string.IsNullOrEmpty( fDoc.DocumentType.InternalSubset))
			{
				fDoc.DocumentType.InternalSubset = null;
			}
			fDoc.Save( fullpath);
			Notify( $"saved {fullpath}");
		}
	}
}
