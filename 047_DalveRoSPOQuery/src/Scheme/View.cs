/*
 * Plain data holder for one list view: its id, title, default flag, schema XML, query and field
 * names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace DalveRo.SPO.Query.Scheme {
    internal sealed class View {public View() {}
public String Id{get;set;}public String Title{get;set;}public bool IsDefault{get;set;}public String SchemaXml{get;set;}public String ViewQuery{get;set;}public IEnumerable<string> Fields{get;set;}
}}
