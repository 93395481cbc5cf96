using System;
using System.Xml.Serialization;
namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// The value action in XML, if the operations specified by this attribute are not allowed
    /// by repository, the operation will not be honored and may throw error at the time of save/create.
    /// </summary>    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public class ValueAction
    {
        private int indexField;

        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public ValueActionType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("index")]
        public int Index {
            get {
                return this.indexField;
            }
            set {
                this.indexField = value;
            }
        }

        #region Public Methods



        public ValueAction()
        {
        }

        public ValueAction(ValueActionType type, Int32 index)
        {
            this.Type = type;
            this.Index = index;
        }

        public ValueAction Clone()
        {
            return new ValueAction(Type, Index);
        }
        #endregion

        /// <summary>
        /// A ValueAction made with the parameterless constructor or read without a type attribute
        /// is treated as APPEND.
        /// </summary>
        private ValueActionType typeField = ValueActionType.APPEND;

    }

}
