/*
 * Turns a property display section into a display description holding its name, its label and
 * three name lists. The constructor sorts each display entry by its secondary and separator flags,
 * keeps the source order and stores the property names as arrays.
 */
using System.Linq;
using System.Collections.Generic;
using Renrilio.Garredex.FS.DataModel.Core.Schema;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Schema
{
    internal sealed class DmDisplay : IDfDisplay
    {
        public DmDisplay()
        {
            
        }


        public DmDisplay(PropertyDisplaySection display)
        {
            Name  = display.Name;
            Label = display.Label;

            List<PropertyDisplayInfo> infos = display.PropertyDisplayInfos;

            // An entry counts as primary only when it is neither secondary nor a separator. An
            // entry flagged both ways shows up in both SecondaryNames and Separators.
            PrimaryNames   = infos.Where(info => !info.IsSecondary && !info.IsSeparator)
                                  .Select(   info => info.PropertyName)
                                  .ToArray();

            SecondaryNames = infos.Where(info =>  info.IsSecondary)
                                  .Select(   info => info.PropertyName)
                                  .ToArray();

            Separators     = infos.Where(info =>  info.IsSeparator)
                                  .Select(   info => info.PropertyName)
                                  .ToArray();
        }


        public string Name { get; set; }
        public string Label { get; set; }
        public IEnumerable<string> PrimaryNames { get; set; }
        public IEnumerable<string> SecondaryNames { get; set; }
        public IEnumerable<string> Separators { get; set; }
    }
}
