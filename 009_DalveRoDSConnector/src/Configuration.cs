/*
 * Reads connector settings from an XML file at a fixed path and writes a fetched docbase location
 * back to that file. Load takes the docbase location from the first Location element that is not
 * under DependentAssemblies, then sets properties from each CustomProperties/Property according to
 * its name attribute. Until Load runs, and for any property the file does not list, values stay at
 * their type defaults (0, false, null), not at the defaults passed to ToInt. The constructor
 * subscribes to DocbaseFetched on the shared pub-sub, and Dispose purges that pub-sub.
 */
namespace DalveRo.DS.Connector
{
	using Common;
	using Common.Events;
	using Common.Models;
	using Kit.Events;
	using Kit.Extensions;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	using System.Xml.XPath;

	internal sealed class Configuration : IDisposable
	{
		public Configuration(IPubSub pubsub, INls nls, string path)
		{
			fPubSub = pubsub;
			fPath = path;
			// Created before Load so that XMDS_UI_Config can initialize it in place, and so it is
			// non-null even when the file has no such property.
			UIConfig = new UIConfig(nls);
			// The handler is active from construction on, so a DocbaseFetched event can rewrite
			// the file before Load or after it.
			_Subscribe();
		}

		public string DocbaseLocation
		{
			get; private set;
		}

		public string CertificateStore
		{
			get; private set;
		}

		public string BindingName
		{
			get; private set;
		}

		public int Timeout
		{
			get; private set;
		}

		public int MaxBufferPoolSize
		{
			get; private set;
		}

		public int MaxBufferSize
		{
			get; private set;
		}

		public int MaxReceivedMessageSize
		{
			get; private set;
		}

		public int MaxResultCount
		{
			get; private set;
		}

		public int MaxResultCountPerSource
		{
			get; private set;
		}

		public bool ParallelOperation
		{
			get; private set;
		}

		public bool LoggingEnabled
		{
			get; private set;
		}

		public bool PerSessionLogging
		{
			get; private set;
		}

		public string GarredexINI
		{
			get; private set;
		}

		public IEnumerable<Field> ResmanObjectListFields
		{
			get; private set;
		}

		public IEnumerable<Field> TaskmanSearchResultFields
		{
			get; private set;
		}

		public IEnumerable<Group> LinkAttrNames
		{
			get; private set;
		}

		public AddinInfo AddinInfo
		{
			get; private set;
		}

		public UIConfig UIConfig
		{
			get; private set;
		}

		/// <summary>
		/// XElement.Load throws if the file is missing or malformed, so a normal return is always
		/// true. Calling Load again overwrites only the properties the file lists.
		/// </summary>
		public bool Load()
		{
			XElement doc = XElement.Load(fPath);
			_InitializeLocation(doc);
			_InitializeCustomProperties(doc);
			return true;
		}

		public void Dispose()
		{
			if(fPubSub != null)
			{
				fPubSub.Purge();
				fPubSub = null;
			}
		}

		/// <summary>
		/// Re-reads the file from disk and saves it. The in-memory DocbaseLocation is not changed
		/// until Load runs again.
		/// </summary>
		private void _Handle(DocbaseFetched e)
		{
			XElement doc = XElement.Load(fPath);
			// Uses the same XPath as _InitializeLocation so that reading and writing refer to the
			// same element, leaving add-in assembly locations alone.
			XElement loc = doc.XPathSelectElement("//Location[not(parent::DependentAssemblies)]");
			if(loc == null)
			{
				XElement node = doc.DescendantsAndSelf("AdapterInstance").FirstOrDefault();
				if(node != null)
				{
					// The new Location becomes the first child of the first AdapterInstance. If
					// there is none, the file is saved unchanged.
					node.AddFirst(new XElement("Location", e.Location));
				}
			}
			else
			{
				loc.SetValue(e.Location);
			}
			doc.Save(fPath);
		}

		private void _Subscribe()
		{
			fPubSub.Subscribe<DocbaseFetched>(_Handle);
		}

		private void _InitializeLocation(XElement doc)
		{
			XElement location = doc.XPathSelectElement("//Location[not(parent::DependentAssemblies)]");
			// The location is stored lowercased, and as an empty string when no Location element
			// exists.
			DocbaseLocation = location == null ? string.Empty : location.Value.ToLowerInvariant();
		}

		private void _InitializeCustomProperties(XElement doc)
		{
			IEnumerable<XElement> properties = doc.XPathSelectElements("//CustomProperties/Property");
			foreach(XElement prop in properties)
			{
				// Both attributes are required; a Property without one makes .Value throw
				// NullReferenceException.
				string name = prop.Attribute("name").Value;
				string value = prop.Attribute("value").Value;
				_InitializeCustomProperty(name, value, prop);
			}
		}

		private void _InitializeCustomProperty(string name, string value, XElement prop)
		{
			// Unknown names are ignored. If a name appears more than once, the last Property wins.
			switch(name)
			{
				case "XMDS_CertificateStore":
					CertificateStore = value.HasValue() ? value : string.Empty;
					break;
				case "XMDS_BindingName":
					BindingName = value.HasValue() ? value : "DfsDefaultService";
					break;
				case "XMDS_Timeout":
					// The argument passed to ToInt is the default; an absent XMDS_Timeout property
					// leaves Timeout at 0, not 10.
					Timeout = value.ToInt(10);
					break;
				case "XMDS_MaxBufferPoolSize":
					MaxBufferPoolSize = value.ToInt(Int32.MaxValue);
					break;
				case "XMDS_MaxBufferSize":
					MaxBufferSize = value.ToInt(Int32.MaxValue);
					break;
				case "XMDS_MaxReceivedMessageSize":
					MaxReceivedMessageSize = value.ToInt(Int32.MaxValue);
					break;
				case "XMDS_MaxResultCount":
					MaxResultCount = value.ToInt(5000);
					break;
				case "XMDS_MaxResultCountPerSource":
					MaxResultCountPerSource = value.ToInt(500);
					break;
				case "XMDS_ParallelOperation":
					ParallelOperation = value.ToBoolean();
					break;
				case "XMDS_LoggingEnabled":
					LoggingEnabled = value.ToBoolean();
					break;
				case "XMDS_PerSessionLogging":
					PerSessionLogging = value.ToBoolean();
					break;
				case "XMDS_Garredex_INI":
					// Takes the element's trimmed text rather than its value attribute, though the
					// attribute must still exist for the read above.
					GarredexINI = prop.Value.Trim();
					break;
				case "XMDS_ResmanObjectListFields":
					ResmanObjectListFields = _CreateFields(prop);
					break;
				case "XMDS_TaskmanSearchResultFields":
					TaskmanSearchResultFields = _CreateFields(prop);
					break;
				case "XMDS_LinkAttrNames":
					LinkAttrNames = _CreateLinkAttrNames(prop);
					break;
				case "XMDS_Addin":
					AddinInfo = _CreateAddinInfo(prop);
					break;
				case "XMDS_UI_Config":
					UIConfig.Initialize(prop);
					break;
			}
		}

		private IEnumerable<Field> _CreateFields(XElement prop)
		{
			IEnumerable<XElement> elements = prop.Elements("Field");
			// Fields with an empty name are dropped. Each Field element needs both name and
			// display attributes or _CreateField throws.
			return elements.Select(_CreateField).Where(field => field.Name.HasValue()).ToArray();
		}

		private Field _CreateField(XElement field)
		{
			return new Field()
			{
				Name = field.Attribute("name").Value,
				Display = field.Attribute("display").Value
			};
		}

		private IEnumerable<Group> _CreateLinkAttrNames(XElement prop)
		{
			IEnumerable<XElement> groups = prop.Elements("Group");
			// A group with no named fields comes back null and is filtered out here.
			return groups.Select(_CreateGroup).Where(g => g != null).ToArray();
		}

		private Group _CreateGroup(XElement groupEl)
		{
			IEnumerable<Field> fields = _CreateFields(groupEl);
			if(fields.IsEmpty())
			{
				return null;
			}
			return new Group()
			{
				Name = groupEl.Attribute("name").Value,
				Display = groupEl.Attribute("display").Value,
				Fields = fields
			};
		}

		private AddinInfo _CreateAddinInfo(XElement prop)
		{
			// Collects the trimmed, non-blank DependentAssemblies locations, which are the ones
			// the docbase XPath excludes.
			string[] assemblies = prop.XPathSelectElements("DependentAssemblies/Location")
									  .Select(el => el.Value?.Trim()).Where(s => s.HasValue()).ToArray();
			// Missing AddinLocation or AddinTypeName elements pass null to AddinInfo.Create.
			string location = prop.Element("AddinLocation")?.Value;
			string type = prop.Element("AddinTypeName")?.Value;
			return AddinInfo.Create(location, type, assemblies);
		}

		/// <summary>
		/// Set to null in Dispose, so a second Dispose does nothing.
		/// </summary>
		private IPubSub fPubSub;
		private string fPath;
	}
}
