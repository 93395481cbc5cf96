// Part of the Renrilio.Garredex.FS runtime stand-in: content transfer. There is no UCF agent here:
// local files go to the server inline (base64) and content coming back is written to local files
// when the transfer mode is UCF (into the profile's destination directory, else a temp folder),
// so callers find it as UcfContent.LocalFilePath just as with the agent. As the agent does, it
// notes a get's files as view files and a checkout's as working files in the cache file, and
// drops the working file's note at checkin (unless the lock is kept) and cancelCheckout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Content;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Utils;
using Renrilio.Garredex.FS.Runtime.Context;
using Renrilio.Garredex.FS.Runtime.Ucf;

namespace Renrilio.Garredex.FS.Runtime.Impl.Common
{
    public sealed class ContentTransferBehavior : IOperationBehavior
    {
        private readonly IServiceContext context;

        public ContentTransferBehavior(IServiceContext context)
        {
            this.context = context;
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
            clientOperation.Formatter = new Formatter(clientOperation.Formatter, context, operationDescription.Name);
        }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        private sealed class Formatter : IClientMessageFormatter
        {
            /// <summary>
            /// A call is sent and answered on the caller's thread, so the profile found in the
            /// request is kept here for its reply.
            /// </summary>
            [ThreadStatic]
            private static ContentTransferProfile callProfile;

            /// <summary>
            /// The objects a checkin or cancelCheckout names, whose working files it ends.
            /// </summary>
            [ThreadStatic]
            private static List<string> callEnds;

            private readonly IClientMessageFormatter inner;
            private readonly IServiceContext context;
            private readonly string operation;

            public Formatter(IClientMessageFormatter inner, IServiceContext context, string operation)
            {
                this.inner = inner;
                this.context = context;
                this.operation = operation;
            }

            public Message SerializeRequest(MessageVersion messageVersion, object[] parameters)
            {
                callProfile = TransferProfile(parameters);
                var retain = parameters.Select(p => p?.GetType().GetField("isRetainLock")?.GetValue(p)).OfType<bool>().FirstOrDefault();
                callEnds = (operation == "checkin" && !retain) || operation == "cancelCheckout"
                    ? Reachable(parameters).OfType<ObjectIdentity>().Select(i => i.GetValueAsString()).ToList() : null;
                DataObjects(parameters).ForEach(ToInline);
                return inner.SerializeRequest(messageVersion, parameters);
            }

            public object DeserializeReply(Message message, object[] parameters)
            {
                var reply = inner.DeserializeReply(message, parameters);
                var profile = callProfile;
                if (profile != null && profile.TransferMode == ContentTransferMode.UCF)
                {
                    DataObjects(reply).ForEach(dob => ToLocalFiles(dob, profile.DestinationDirectory, operation));
                }
                if (callEnds != null)
                {
                    CacheFile.RemoveWorking(callEnds);
                }
                return reply;
            }

            /// <summary>
            /// The call's own profile wins over the context's. The options' Profiles list is read
            /// directly, since the typed getter would add a profile to the request.
            /// </summary>
            private ContentTransferProfile TransferProfile(object[] parameters)
            {
                var options = Reachable(parameters).OfType<OperationOptions>().FirstOrDefault();
                var profile = options?.Profiles.OfType<ContentTransferProfile>().LastOrDefault();
                return profile ?? context?.ToServiceContext().GetProfile(typeof(ContentTransferProfile)) as ContentTransferProfile;
            }
        }

        private static void ToInline(DataObject dob)
        {
            for (int i = 0; i < dob.Contents.Count; i++)
            {
                var content = dob.Contents[i];
                if (content is FileContent || content is UcfContent)
                {
                    dob.Contents[i] = ContentFactory.Instance.ToBinaryContent(content);
                }
            }
        }

        private static void ToLocalFiles(DataObject dob, string destination, string operation)
        {
            for (int i = 0; i < dob.Contents.Count; i++)
            {
                var content = dob.Contents[i];
                if (!(content is BinaryContent || content is DataHandlerContent))
                {
                    continue;
                }
                string id = dob.Identity?.GetValueAsString() ?? Guid.NewGuid().ToString("N");
                string folder = string.IsNullOrEmpty(destination)
                    ? Path.Combine(Path.GetTempPath(), "Renrilio.Garredex.FS", "content", id)
                    : destination;
                var file = ContentFactory.Instance.ToContentFile(content, folder, FileName(dob, id, content.Format), false);
                dob.Contents[i] = new UcfContent(file.FullName, content.Format, content.PageNumber,
                    content.PageModifier, content.RenditionType) { ContentTransferMode = ContentTransferMode.UCF };
                if (i == 0 && (operation == "get" || operation == "checkout"))
                {
                    CacheFile.Record(dob, file.FullName, operation == "checkout");
                }
            }
        }

        /// <summary>
        /// The object name, with the format as extension when the name has none.
        /// </summary>
        private static string FileName(DataObject dob, string id, string format)
        {
            string name = dob.Properties.Get("object_name")?.GetValueAsString();
            if (string.IsNullOrEmpty(name))
            {
                name = id;
            }
            name = string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            return Path.HasExtension(name) || string.IsNullOrEmpty(format) ? name : name + "." + format;
        }

        private static List<DataObject> DataObjects(object root)
        {
            return Reachable(root).OfType<DataObject>().ToList();
        }

        /// <summary>
        /// Every object of the data model reachable from root through what goes on the wire
        /// (members marked XmlIgnore are skipped; a property set is not entered).
        /// </summary>
        private static IEnumerable<object> Reachable(object root)
        {
            var seen = new HashSet<object>(new ReferenceComparer());
            var stack = new Stack<object>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var item = stack.Pop();
                if (item == null || item is string || item is PropertySet || item.GetType().IsValueType || !seen.Add(item))
                {
                    continue;
                }
                if (item is IEnumerable list)
                {
                    foreach (var element in list) stack.Push(element);
                    continue;
                }
                yield return item;
                if (!(item.GetType().Namespace ?? "").StartsWith("Renrilio.Garredex.FS"))
                {
                    continue;
                }
                foreach (var field in item.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    stack.Push(field.GetValue(item));
                }
                foreach (var property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                        && !property.IsDefined(typeof(XmlIgnoreAttribute), true))
                    {
                        stack.Push(property.GetValue(item, null));
                    }
                }
            }
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
