/*
 * Serializable record pairing a site URL and list id with that list's views; JsonProperty lets
 * Newtonsoft fill the private setters when the parameterless constructor is used.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace DalveRo.SPO.Query.Scheme {
    internal
sealed class ListViews {[JsonProperty]public String SiteUrl{get;private set;}[JsonProperty]public ListId
ListId{get;private set;}[JsonProperty]public IEnumerable<View>Views{get;private set;}public ListViews() {}public ListViews(String siteUrl,ListId listId,IEnumerable<View> views) {
String siteUrlArg=siteUrl;ListId listIdArg=listId;IEnumerable<View> viewsArg=views;SiteUrl=siteUrlArg;ListId=listIdArg;Views=viewsArg;}
}}
