// Part of the document-server stand-in: the SOAP services the client's contracts (003, 004)
// name, served over one repository. Each call logs in with the identity its service-context
// header carries; what the repository refuses comes back as a SerializableException fault.
using System;
using System.Linq;
using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Context;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.Runtime;
using Renrilio.Garredex.FS.Runtime.Impl.ServiceProvider.WCF;
using Renrilio.Garredex.FS.Services.Core;

namespace Renrilio.Garredex.FS.Server
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public sealed partial class FsServices
    {
        private readonly Repository repository;

        public FsServices(Repository repository)
        {
            this.repository = repository;
        }

        private static ServiceContext Context
        {
            get { return ServiceContextHeader.Read(OperationContext.Current.IncomingMessageHeaders) ?? new ServiceContext(); }
        }

        /// <summary>
        /// The user of the last identity for this repository (or for none in particular) whose
        /// password matches that user's.
        /// </summary>
        private string Login()
        {
            var identity = Context.Identities.OfType<BasicIdentity>().LastOrDefault(i => !(i is RepositoryIdentity r)
                || string.IsNullOrEmpty(r.RepositoryName) || string.Equals(r.RepositoryName, repository.Name, StringComparison.OrdinalIgnoreCase));
            if (identity == null)
            {
                throw new RepositoryException("DM_SESSION_E_NO_IDENTITY: no identity for repository " + repository.Name);
            }
            var user = repository.User(identity.UserName);
            if (user == null || user.Get("user_password") != identity.Password)
            {
                throw new RepositoryException("DM_SESSION_E_AUTHENTICATION_FAILURE: authentication failed for user " + identity.UserName);
            }
            return user.Get("user_name");
        }

        /// <summary>
        /// The call's profile of that type, else the service context's.
        /// </summary>
        private static T Profile<T>(OperationOptions options) where T : Profile
        {
            return options?.Profiles.OfType<T>().LastOrDefault() ?? Context.Profiles.OfType<T>().LastOrDefault();
        }

        private static bool WithContent(OperationOptions options)
        {
            var profile = options?.Profiles.OfType<ContentProfile>().LastOrDefault();
            return profile != null && profile.FormatFilter != FormatFilter.NONE;
        }

        /// <summary>
        /// Runs an operation as the logged-in user. serviceFault: the port declares its faults as
        /// ServiceException rather than SerializableException.
        /// </summary>
        private T Call<T>(Func<string, T> body, bool login = true, bool serviceFault = false)
        {
            try
            {
                // One call at a time: the objects are read and changed in place.
                lock (repository.Sync)
                {
                    return body(login ? Login() : null);
                }
            }
            catch (FaultException)
            {
                throw;
            }
            catch (RepositoryException e)
            {
                throw Fault(e.Message, serviceFault);
            }
            catch (Exception e)
            {
                throw Fault("E_SERVER: " + e.Message, serviceFault);
            }
        }

        private static FaultException Fault(string message, bool serviceFault = false)
        {
            return serviceFault
                ? new FaultException<ServiceException>(new ServiceException(message.Split(':')[0], message), new FaultReason(message))
                : (FaultException)new FaultException<SerializableException>(new SerializableException(typeof(RepositoryException).FullName, message), new FaultReason(message));
        }

        private static FaultException NotServed(string operation)
        {
            return Fault("E_NOT_SERVED: the document-server stand-in does not serve " + operation);
        }

        private RepoObject Resolve(ObjectIdentity identity, string user)
        {
            RepoObject found = null;
            switch (identity?.Value)
            {
                case ObjectId id:
                    found = repository.ById(id.Id) ?? (id.Id != null && id.Id.StartsWith("/") ? repository.ByPath(id.Id) : null);
                    break;
                case ObjectPath path:
                    found = repository.ByPath(path.Path);
                    break;
                case Qualification qualification:
                    found = DqlQuery.Parse("SELECT * FROM " + qualification.GetValueAsString()).Run(repository, user).FirstOrDefault();
                    break;
            }
            return found ?? throw new RepositoryException("DM_API_E_EXIST: no object " + identity?.GetValueAsString());
        }

        private DataObject Out(RepoObject o, OperationOptions options)
        {
            return Convert.ToDataObject(repository, o, Profile<PropertyProfile>(options), withContent: WithContent(options));
        }

        private RepoObject Folder(ObjectLocation location, string user)
        {
            var folder = Resolve(location?.Identity, user);
            if (!repository.IsFolder(folder))
            {
                throw new RepositoryException("DM_FOLDER_E_NOT_A_FOLDER: " + folder.Name + " is not a folder");
            }
            return folder;
        }
    }
}
