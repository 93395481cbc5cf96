/*
 * Plain data holder for a term set, its term store and store id, and its terms.
 */
using System;
using System.Collections.Generic;
using DalveRo.SPO.Domain.Metadata;
namespace DalveRo.SPO.Query.Scheme {
    internal sealed class TaxTermSet:ITaxTermSet {public String TermStore{get;set;}
public Guid SspId{get;set;}public String TermSet{get;set;}public Guid TermSetId{get;set;}public IEnumerable<ITaxTerm>Terms{get;set;}
}}
