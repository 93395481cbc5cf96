/*
 * Declares schema lookups that implementers, also IContextHolder, answer by narrowing names from
 * repository to schema, type and property, each call also taking OperationOptions.
 */
namespace Renrilio.Garredex.FS.Services.Core
{
    using System.Collections.Generic;
    using Renrilio.Garredex.FS.Runtime.Context;
    using DataModel.Core;
    using DataModel.Core.Properties;
    using DataModel.Core.Schema;

    public interface ISchemaService : IContextHolder
    {
        TypeInfo GetTypeInfo(string repositoryName, string schemaName, string typeName, OperationOptions options);

        PropertyInfo GetPropertyInfo(string repositoryName, string schemaName, string typeName, string propertyName, OperationOptions options);

        RepositoryInfo GetRepositoryInfo(string repositoryName, OperationOptions options);

        SchemaInfo GetSchemaInfo(string repositoryName, string schemaName, OperationOptions options);

        /// <summary>
        /// Returns several TypeInfo entries for one schema, with the TypeFilter choosing which
        /// ones.
        /// </summary>
        List<TypeInfo> GetTypeInfos(string repositoryName, string schemaName, TypeFilter filter, OperationOptions options);

        /// <summary>
        /// Passes a PropertySet in with the names, alongside the property being assisted.
        /// </summary>
        ValueAssist GetDynamicAssistValues(string repositoryName, string schemaName, string typeName, string propertyName, PropertySet propertySet, OperationOptions options);

        /// <summary>
        /// Takes its target from a ValueAssistRequest and the changed PropertySet instead of name
        /// strings.
        /// </summary>
        ValueAssistSnapshot GetValueAssistSnapshot(ValueAssistRequest request, PropertySet changedProperties, OperationOptions options);
    }
}
