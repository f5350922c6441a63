/*
 * Adds a mark only while a Greeting is serialized, and leaves types, deserialization and contract
 * import as they are. GetObjectToSerialize substitutes a marked copy. Every other member returns
 * its input unchanged or returns nothing. Deserialized values and contract shapes are therefore
 * never changed.
 */
using System;
using System.CodeDom;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;

namespace ExampleServer
{
    /// <summary>
    /// Marks each greeting as it is serialized; every other type passes through unchanged.
    /// </summary>
    public class MarkingSurrogate : IDataContractSurrogate
    {
        public object GetObjectToSerialize(object obj, Type targetType)
        {
            Greeting greeting = obj as Greeting;
            // Builds a new Greeting rather than editing the original. "Hello x" is sent as "Hello
            // x [surrogate]" while the service's object keeps its text.
            return greeting == null ? obj : new Greeting { Text = greeting.Text + " [surrogate]" };
        }

        /// <summary>
        /// Maps no type to another, so the contract's data shape stays the same.
        /// </summary>
        public Type GetDataContractType(Type type)
        {
            return type;
        }

        /// <summary>
        /// Incoming values are returned as they are, so requests are never marked.
        /// </summary>
        public object GetDeserializedObject(object obj, Type targetType)
        {
            return obj;
        }

        public object GetCustomDataToExport(MemberInfo memberInfo, Type dataContractType)
        {
            return null;
        }

        public object GetCustomDataToExport(Type clrType, Type dataContractType)
        {
            return null;
        }

        public void GetKnownCustomDataTypes(Collection<Type> customDataTypes)
        {
        }

        /// <summary>
        /// Null maps no imported contract to an existing type.
        /// </summary>
        public Type GetReferencedTypeOnImport(string typeName, string typeNamespace, object customData)
        {
            return null;
        }

        public CodeTypeDeclaration ProcessImportedType(CodeTypeDeclaration typeDeclaration, CodeCompileUnit compileUnit)
        {
            return typeDeclaration;
        }
    }
}
