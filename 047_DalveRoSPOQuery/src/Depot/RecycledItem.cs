/*
 * Wraps a SharePoint recycle bin entry as IRecycledItem, copying its display data at construction
 * and forwarding restore and delete to the client object. Restore and Delete only queue work on
 * the item's client context. Execute sends that work and then disposes the context, so one Execute
 * ends the item's use.
 */
using System;
using System.IO;
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.RecycleBin;

namespace DalveRo.SPO.Query.Depot
{
    sealed class RecycledItem : IRecycledItem
    {
        private RecycleBinItem fItem;

        public RecycledItem(RecycleBinItem rbItem)
        {
            fItem = rbItem;

            // Title, LeafName, DirName, DeletedBy and Author must already be loaded by the client
            // context, since all of them are read here.
            ChronicleId = rbItem.Id.ToString();
            Name        = rbItem.Title;
            // Any recycle bin item type other than Folder is treated as a file.
            BaseType = rbItem.ItemType == RecycleBinItemType.Folder
                           ? CmsType.Folder
                           : CmsType.File;
            Format = rbItem.LeafName.GetSimpleExtension();

            DateDeleted   = rbItem.DeletedDate;
            DeletedBy     = rbItem.DeletedBy.Title;
            CreatedBy     = rbItem.Author.Title;
            ContainerPath = rbItem.DirName.EnsureStartSlash();
        }

        public string ChronicleId {get;}
        public string Name {get;}
        public CmsType BaseType {get;}
        public string Format {get;}
        public DateTime DateDeleted {get;}
        public string DeletedBy {get;}
        public string CreatedBy {get;}
        public string ContainerPath {get;}

        public void Restore()
        {
            fItem.Restore();
        }

        public void Delete()
        {
            fItem.DeleteObject();
        }

        public void Execute()
        {
            using (var ctx = fItem.Context as ClientContext)
                ctx.ExecuteQuery();
        }

        public void Dispose()
        {
            fItem.Context.Dispose();
        }
    }
}
