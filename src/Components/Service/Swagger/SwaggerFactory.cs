/*
 * Builds a Swagger 2.0 JSON description from a set of methods by reflection. ToSwagger emits one
 * POST path for each method that has at least one parameter, using the first parameter as the JSON
 * body and the return type as the 200 response. GetType maps .NET types to schema nodes and turns
 * class and enum references into $ref entries, queuing each type the first time it is seen.
 * ToSwagger then drains the queue into the definitions section, and writing one definition can
 * queue further nested types. Title, host, base path and server URL come from the properties,
 * which must be set before the call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Assets.Scripts.Components.Service.Swagger
{
    public class SwaggerFactory
    {
        /// <summary>
        /// Builds each path key as "/" plus its result; the default turns a method named Login into
        /// "/Login".
        /// </summary>
        public Func<MethodInfo, string> GetRequestName { get; set; }
        /// <summary>
        /// Every type ever queued, so that each definition is written once. It is never cleared, so
        /// a later ToSwagger call on the same instance skips definitions written earlier.
        /// </summary>
        private readonly HashSet<Type> _knowTypes = new HashSet<Type>();
        /// <summary>
        /// Types waiting for ToSwagger to write their definitions.
        /// </summary>
        private readonly Queue<Type> _typesToWrite = new Queue<Type>();

        public SwaggerFactory()
        {
            this.GetRequestName = GetRequestNameDefault;
            this.BasePath = "/";
        }

        public string GetRequestNameDefault(MethodInfo methodInfo)
        {
            return methodInfo.Name;
        }


        /// <summary>
        /// With useRef true, classes and enums other than string and arrays become a $ref to
        /// "#/definitions/Name" and carry no description. With useRef false the type's full schema
        /// is built inline, which is how definitions are written. Unsupported types such as decimal
        /// or short throw.
        /// </summary>
        private JsonNode GetType(Type type, bool useRef, string description)
        {
            var res = new JsonNode();

            // Arrays and string are classes too, so they are excluded here to get their own inline
            // schemas.
            if ((type.IsClass || type.IsEnum) && useRef && !type.IsArray && type != typeof(string))
            {
                res.SetProperty("$ref", "#/definitions/" + type.Name);
                if (!_knowTypes.Contains(type))
                {
                    _knowTypes.Add(type);
                    _typesToWrite.Enqueue(type);
                }
                return res;
            }

            // A nullable type is described by its underlying type, so int? maps like int.
            var underType = Nullable.GetUnderlyingType(type);
            if (underType != null)
            {
                type = underType;
            }

            if (description != null)
            {
                res.SetProperty("description", description);
            }

            if (type == typeof(string))
            {
                res.SetProperty("type", "string").SetProperty("format", "string");
            }
            else if (type.IsArray)
            {
                // Element types are always referenced: int[] gets an inline integer item, while an
                // array of a class gets a $ref item.
                res
                    .SetProperty("type", "array")
                    .SetProperty("items", GetType(type.GetElementType(), true, null));
            }
            else if (type.IsClass)
            {
                var properties = new JsonNode();

                // Each public property becomes a referenced or inline schema, carrying its
                // Description attribute text when it has one.
                var properyInfos = type.GetProperties();
                foreach (PropertyInfo propertyInfo in properyInfos)
                {
                    var descriptionAttribute = propertyInfo.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
                    properties.SetProperty(propertyInfo.Name, GetType(propertyInfo.PropertyType, true, descriptionAttribute?.Description));
                }

                res
                    .SetProperty("type", "object")
                    .SetProperty("properties", properties);

                // Every property whose type is not Nullable<T> is listed as required, including
                // reference types such as string.
                var required = properyInfos.Where(k => IsRequired(k)).Select(k => k.Name).ToArray();
                if (required.Length > 0)
                {
                    res.SetProperty("required", required);
                }
            }
            else if (type.IsEnum)
            {
                // Enums are described as strings restricted to their member names.
                res
                    .SetProperty("type", "string")
                    .SetProperty("enum", Enum.GetNames(type));
            }
            else if (type == typeof(Guid))
            {
                res
                    .SetProperty("type", "string")
                    .SetProperty("format", "uuid");
            }
            else if (type == typeof(int))
            {
                res
                    .SetProperty("type", "integer")
                    .SetProperty("format", "int32");
            }
            else if (type == typeof(long))
            {
                res
                    .SetProperty("type", "integer")
                    .SetProperty("format", "int64");
            }
            else if (type == typeof(Single))
            {
                res
                    .SetProperty("type", "number")
                    .SetProperty("format", "float");
            }
            else if (type == typeof(double))
            {
                res
                    .SetProperty("type", "number")
                    .SetProperty("format", "double");
            }
            else if (type == typeof(DateTime))
            {
                res
                    .SetProperty("type", "string")
                    .SetProperty("format", "date-time");
            }
            else if (type == typeof(bool))
            {
                res
                    .SetProperty("type", "boolean");
            }
            else
            {
                throw new Exception("Not supported type " + type.FullName);
            }

            return res;
        }
        /// <summary>
        /// Only Nullable&lt;T&gt; counts as optional.
        /// </summary>
        private bool IsRequired(PropertyInfo propertyInfo)
        {
            return Nullable.GetUnderlyingType(propertyInfo.PropertyType) == null;
        }

        public string ToSwagger(MethodInfo[] methods)
        {
            var pathNode = new JsonNode();

            foreach (MethodInfo methodInfo in methods)
            {
                // Methods with no parameters are skipped, and any parameters after the first are
                // ignored.
                var parameterInfo = methodInfo.GetParameters().FirstOrDefault();
                if (parameterInfo != null)
                {
                    var produceType = "string";
                    // Value types and void also fall back to "string" here.
                    if (methodInfo.ReturnType.IsClass && methodInfo.ReturnType != typeof(String))
                    {
                        produceType = "application/json";
                    }

                    var descriptionAttribute = methodInfo.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;

                    var responseNode = new JsonNode().SetProperty("description", "---");
                    // A void method gets a response with no schema.
                    if (methodInfo.ReturnType != typeof(void))
                    {
                        responseNode.SetProperty("schema", GetType(methodInfo.ReturnType, true, null));
                    }

                    pathNode.SetProperty("/" + GetRequestName(methodInfo), new JsonNode()
                        .SetProperty("post", new JsonNode()
                            .SetProperty("consumes", new[] {"application/json"})
                            .SetProperty("produces", new[] {produceType})
                            .SetProperty("summary", "")
                            .SetProperty("description", descriptionAttribute?.Description)
                            .SetProperty("parameters", new[]
                            {
                                new JsonNode()
                                    .SetProperty("in", "body")
                                    .SetProperty("name", "body")
                                    .SetProperty("required", true)
                                    .SetProperty("schema", GetType(parameterInfo.ParameterType, true, null))
                            })
                            .SetProperty("responses", new JsonNode()
                                .SetProperty("200", responseNode))));

                    // Parameter and return types are recorded even when they are not classes; the
                    // loop below skips those when writing definitions.
                    if (!_knowTypes.Contains(parameterInfo.ParameterType))
                    {
                        _knowTypes.Add(parameterInfo.ParameterType);
                        _typesToWrite.Enqueue(parameterInfo.ParameterType);
                    }

                    if (!_knowTypes.Contains(methodInfo.ReturnType))
                    {
                        _knowTypes.Add(methodInfo.ReturnType);
                        _typesToWrite.Enqueue(methodInfo.ReturnType);
                    }
                }
            }

            var definationNode = new JsonNode();
            while (_typesToWrite.Count > 0)
            {
                var type = _typesToWrite.Dequeue();
                var descriptionAttribute = type.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;

                // Only classes and enums other than string get definitions, keyed by their short
                // type name.
                if (type.IsClass || type.IsEnum)
                {
                    if (type != typeof(string))
                    {
                        definationNode.SetProperty(type.Name, GetType(type, false, descriptionAttribute?.Description));
                    }
                }
            }

            // The scheme is fixed to http, and the x-servers entry gives its ip-address variable a
            // default of 127.0.0.1.
            return new JsonNode()
                .SetProperty("swagger", "2.0")
                .SetProperty("info", new JsonNode()
                    .SetProperty("title", InfoTitle)
                    .SetProperty("description", InfoDescription)
                    .SetProperty("version", InfoVersion))
                .SetProperty("host", Host)
                .SetProperty("schemes", new[] {"http"})
                .SetProperty("x-servers",new []{ new JsonNode()
                    .SetProperty("url", XVerverUrl)
                    .SetProperty("variables", new JsonNode().SetProperty("ip-address", new JsonNode().SetProperty("default", "127.0.0.1"))) })
                .SetProperty("basePath", BasePath)
                .SetProperty("produces", new[] {"application/json"})
                .SetProperty("paths", pathNode)
                .SetProperty("definitions", definationNode).ToString();
        }

        public string BasePath { get; set; }
        public string XVerverUrl { get; set; }
        public string Host { get; set; }
        public string InfoVersion { get; set; }
        public string InfoDescription { get; set; }
        public string InfoTitle { get; set; }

    }
}
