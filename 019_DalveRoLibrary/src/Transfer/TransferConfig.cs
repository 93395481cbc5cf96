/*
 * Holds the settings for one transfer and derives link handling from the attribute names. With no
 * names, link updating is off; otherwise an XPath selector matches any element carrying one of
 * those attributes.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;

using DalveRo.Library.Extension;
using DalveRo.Library.Model;

#endregion

namespace DalveRo.Library.Transfer {
  public sealed class TransferConfig {

    public IEnumerable<string> Paths { get; set; }

    public string ToLocation { get; set; }
    public IEnumerable<string> XmlFileExts { get; set; }
    public IEnumerable<string> TargetFileExts { get; set; }
    public IEnumerable<string> LinkAttrNames { get; set; }

    public LinkUpdateMode LinkUpdateMode => 
        (LinkAttrNames.IsEmpty() ? LinkUpdateMode.Off : LinkUpdateMode.ByAttribute); 

    public string LinkElementSelector {
      get {
        // IsEmpty also counts a sequence whose first name is null as empty.
        if (LinkAttrNames.IsEmpty())
          return string.Empty;

        var attrArray = LinkAttrNames.ToArray();

        var str = "//*[@" + attrArray[0];

        for (var i = 1; i < attrArray.Length; i++)
          str += " | @" + attrArray[i];

        return str + "]";
      }
    }
  }
}
