/*
 * Saga view for an object's metadata, with select, view and edit steps. One Initialize takes a
 * list id, its fields and a select callback; another takes the common and list query fields; a
 * third takes the object, its input and a close action. View shows a property set limited to the
 * named fields, and Edit opens the property set with a close action.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.Metadata {

  public interface IMetadataView : ISagaView, IPurgeable {

    /// <summary>
    /// The select callback gets a string and two query field lists, in the same order as the common
    /// and list fields in the next overload.
    /// </summary>
    void Initialize(
      string                                           listId,
      IEnumerable<IField>                              fields,
      Action<string, IEnumerable<QueryField>, 
                    IEnumerable<QueryField>>           select);

    void Initialize(IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields);

    void Initialize(ICmsObject obj, MetadataInput input, System.Action close);

    /// <summary>
    /// View passes the select, edit and close callbacks; edit gets the property set, and the
    /// one-argument View only changes the field names shown.
    /// </summary>
    void View(
      IPropertySet props, 
      IEnumerable<string>   viewFieldNames, 
      System.Action         select, 
      Action<IPropertySet>  edit, 
      System.Action         close);

    void Select();

    void View(IEnumerable<string> viewFieldNames);

    void Edit(IPropertySet props, System.Action close);
  }
}
