/*
 * Produces, parses and serializes SGFModel objects. GenerateSGF pulls data from the injected
 * provider: it calls Initialize first, then reads the group and culture information and passes
 * them to the SGFModel constructor. ParseSGF and ConvertToJSON share one settings object built in
 * the constructor, so both directions follow the same enum and type-name rules. Each public method
 * catches its own exceptions and reports failure as null or an empty string.
 */
using LACModel.SGFData;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELRITRA.SGF
{
    internal class SGFOperations : ISGFOperations
    {
        #region Fields
        private readonly ISGFProvider _sgfProvider;
        private readonly JsonSerializerSettings _sgfJSONSettings;
        #endregion

        #region Constructor
        public SGFOperations(ISGFProvider sgfProvider)
        {
            //initialize 
            _sgfProvider = sgfProvider;
            // Enums are written as names. TypeNameHandling.Auto adds $type only where the runtime
            // type differs from the declared one, and SGFTypeBinder decides which of those names
            // may be bound on read.
            _sgfJSONSettings = new JsonSerializerSettings() { Converters = new List<JsonConverter> { new StringEnumConverter() }, TypeNameHandling = TypeNameHandling.Auto, Binder = new SGFTypeBinder() };
        }
        #endregion

        #region Interface Methods
        public SGFModel GenerateSGF()
        {
            SGFModel retVal = null;

            try
            {
                //load the stage variables
                _sgfProvider.Initialize();
                // GetGroup runs before GetCultureInformation, and both run only after Initialize.
                var group = _sgfProvider.GetGroup();
                retVal = new SGFModel(_sgfProvider.GetCultureInformation(), group);
            }
            catch (Exception)
            {
                retVal = null;
            }

            return retVal;
        }

        public SGFModel ParseSGF(string sgfData)
        {
            SGFModel retVal = null;

            try
            {
                // Malformed JSON, a null input or a type name rejected by the binder all end here
                // as null.
                retVal = JsonConvert.DeserializeObject<SGFModel>(sgfData, this._sgfJSONSettings);
            }
            catch
            {
                retVal = null;
            }

            return retVal;
        }
        #endregion

        #region Computation
        public string ConvertToJSON(SGFModel sgfModel)
        {
            string retVal = string.Empty;

            try
            {
                // A null model serializes to the text "null", so an empty result means
                // serialization threw.
                retVal = JsonConvert.SerializeObject(sgfModel, this._sgfJSONSettings);
            }
            catch
            {
                retVal = string.Empty;
            }

            return retVal;
        }
        #endregion

        #region Binder
        /// <summary>
        /// Restricts type names in SGF data to the model's own types and generic collections of them
        /// </summary>
        private sealed class SGFTypeBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type retVal = base.BindToType(assemblyName, typeName);

                if (retVal == null || !IsAllowed(retVal))
                    throw new JsonSerializationException("Type not allowed in SGF data: " + typeName);

                return retVal;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so int[] and arrays of model types
                // pass.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());

                bool isModelType = type.Assembly == typeof(SGFModel).Assembly;

                // Generic types pass only when they are defined in the model assembly or in
                // System.Collections.Generic and every type argument passes too. For example,
                // List<string> is accepted and List<object> is not, and Nullable<int> fails
                // because its namespace is System.
                if (type.IsGenericType)
                    return (isModelType || type.Namespace == "System.Collections.Generic")
                        && type.GetGenericArguments().All(IsAllowed);

                return isModelType || type.IsPrimitive || type == typeof(string);
            }
        }
        #endregion
    }
}
