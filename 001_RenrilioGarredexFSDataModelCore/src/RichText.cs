/*
 * Holds rich text as a body content, a list of related contents and a format label. Strings go in
 * and out of the body as UTF-8 bytes. SetBodyAsString wraps them in a BinaryContent and
 * GetBodyAsString decodes the bytes back, so text set one way reads back unchanged the other way.
 */
using Renrilio.Garredex.FS.DataModel.Core.Content;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [Serializable]
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class RichText
    {
        private Content.Content bodyField;
        private List<Content.Content> contentsField;

        [XmlElement("Body")]
        public Content.Content Body
        {
            get
            {
                return this.bodyField;
            }
            set
            {
                this.bodyField = value;
            }
        }

        /// <summary>
        /// A null list, as passed by the parameterless constructor, is replaced with an empty one
        /// on the next read.
        /// </summary>
        [XmlElement("Contents")]
        public List<Content.Content> Contents
        {
            get
            {
                if (contentsField == null)
                {
                    contentsField = new List<Content.Content>();
                }

                return this.contentsField;
            }
            set
            {
                this.contentsField = value;
            }
        }

        [XmlAttribute("format")]
        public string Format
        {
            get
            {
                return this.formatField;
            }
            set
            {
                this.formatField = value;
            }
        }

        public RichText() : this(null, null, "richtext")
        {
        }

        public RichText(String body, List<Content.Content> contents) : this(body, contents, "richtext")
        {
        }

        /// <summary>
        /// The three-argument constructor, which every constructor reaches, always overwrites this
        /// initializer, so passing null as format leaves Format null.
        /// </summary>
        private string formatField = "richtext";

        public RichText(String body, List<Content.Content> contents, String format)
        {
            SetBodyAsString(body);
            this.Contents = contents;
            this.Format = format;

        }


        public String GetBodyAsString()
        {

            if (Body.CanGetAsByteArray())
            {
                return Encoding.UTF8.GetString(Body.GetAsByteArray());
            }
            // Thrown when the body content cannot hand out its bytes, as decided by its own
            // CanGetAsByteArray.
            throw new ArgumentException("Cant get as string");
        }


        public void SetBodyAsString(String body)
        {
            if (body != null)
            {
                // The text is encoded as UTF-8 with "utf-8" passed alongside; for example "é"
                // becomes the two bytes 0xC3 0xA9.
                Body = new BinaryContent(Encoding.UTF8.GetBytes(body), "utf-8");
            }
            else
            {
                Body = null;
            }
        }
    }
}
