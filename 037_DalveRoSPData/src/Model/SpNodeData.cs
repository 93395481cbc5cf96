/*
 * Holds where a node lives: its folder, list, web and id. Guid and RelativeUrl are read through Id
 * cast to SpId, so reading them throws unless Id holds an SpId.
 */
using System;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Model
{
//  ----------------------------------------------------------------------------
//  SpNodeData
//  ----------------------------------------------------------------------------
    internal sealed class SpNodeData : IXNodeData
	{
		public IXId Id { get; set; }
		public Guid Guid { get { return _SpId.Guid; } }
		public string RelativeUrl { get { return _SpId.RelativeUrl; } }
		public string FolderPath { get; set; }
		public IXIdPath FolderIdPath { get; set; }
		public IXId ListId { get; set; }
		public Guid ListGuid { get; set; }
		public Guid WebGuid { get; set; }
		public string RelativeWebUrl { get; set; }

		private SpId _SpId { get { return (SpId)Id; } }
	}
}
