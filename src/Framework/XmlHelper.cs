/*
 * Converts objects to and from XML text with XmlSerializer, caching one serializer per type in a
 * shared dictionary whose additions are guarded by a lock. Deserialize from a reader and Serialize
 * both fill and reuse that cache. Deserialize from a string builds a fresh serializer on every
 * call. DeviceLicenceFile is read by hand, element by element, instead of through a serializer.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using Rvolution.Api.Common.Licence;

namespace Assets.Scripts.Framework
{
    public static class XmlHelper
    {
        static readonly object LockDict = new object();
        static readonly Dictionary<Type, XmlSerializer> Dict = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// Deserializes the object.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static T Deserialize<T>(XmlReader reader)
        {
            // A null reader gives default(T): null for reference types, zero values for structs.
            if (reader == null)
                return default(T);
            try
            {
                lock (LockDict)
                {
                    /* Retrieve object's key */
                    if (!Dict.ContainsKey(typeof (T)))
                    {
                        // Constructing a serializer can throw, for example for a type it cannot
                        // map. That is logged and default(T) is returned.
                        Dict.Add(typeof (T), new XmlSerializer(typeof (T)));
                    }
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return default(T);
            }
            // Errors in the XML itself are not caught here and reach the caller, unlike errors
            // raised while constructing the serializer.
            return (T) Dict[typeof (T)].Deserialize(reader);
        }

        public static T Deserialize<T>(string text)
        {
            // No cache and no null check: each call pays for serializer construction, and a null
            // text makes StringReader throw.
            return (T) new XmlSerializer(typeof (T)).Deserialize(XmlReader.Create(new StringReader(text)));
        }

        public static DeviceLicenceFile DeserializeDeviceLicenceFile(string xmlFile)
        {
            XmlReader reader = XmlReader.Create(new StringReader(xmlFile));
            var result = new DeviceLicenceFile();
            try
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // ReadFrom consumes the whole element with its children, so the outer loop
                        // never meets nested elements again. Only a root named DeviceLicenceFile
                        // is examined, and only its direct children.
                        XElement element = XNode.ReadFrom(reader) as XElement;
                        if ( element?.Name.ToString() == "DeviceLicenceFile")
                            foreach (XElement item in element.Elements())
                            {
                                switch (item.Name.ToString())
                                {
                                    case "Email":
                                        result.Email = item.Value;
                                        break;
                                    case "IsValid":
                                        // Convert.ToBoolean accepts only true or false, ignoring
                                        // case and surrounding whitespace. Any other text throws,
                                        // and the whole call then returns null.
                                        result.IsValid = Convert.ToBoolean(item.Value);
                                        break;
                                    case "UserId":
                                        // Text that is not a GUID throws FormatException, which
                                        // also makes the result null.
                                        result.UserId = new Guid(item.Value);
                                        break;
                                    case "Token":
                                        result.Token = item.Value;
                                        break;
                                    case "DeviceKey":
                                        result.DeviceKey = item.Value;
                                        break;
                                    case "Version":
                                        result.Version = item.Value;
                                        break;
                                    case "DateTime":
                                        try
                                        {
                                            result.DateTime = Convert.ToDateTime(item.Value);
                                        }
                                        catch
                                        {
                                            // An unparseable date does not fail the file; the
                                            // current UTC time is substituted.
                                            result.DateTime = DateTime.UtcNow;
                                        }
                                        break;
                                    // Unknown child names are ignored, so extra fields in the file
                                    // are tolerated.
                                    default:
                                        break;
                                }
                            }
                    }
                }
                // With no DeviceLicenceFile root, for example some other XML, this returns an
                // object with every field left at its default.
                return result;
            }
            catch
            {
                // Malformed XML or a failed conversion discards the partly filled object and
                // yields null.
                return null;
            }
        }

        /// <summary>
        /// Serializes the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        public static string Serialize(object obj)
        {
            if (obj == null)
                return null;

            lock (LockDict)
            {
                // Keyed by the runtime type, so an instance of a derived class gets its own
                // serializer rather than one built for a base type.
                if (!Dict.ContainsKey(obj.GetType()))
                {
                    Dict.Add(obj.GetType(), new XmlSerializer(obj.GetType()));
                }
            }

            using (var memoryStream = new MemoryStream())
            {
                Dict[obj.GetType()].Serialize(memoryStream, obj);

                var buffer = memoryStream.ToArray();
                // All bytes written to the stream are decoded as UTF-8 into the result. Unlike in
                // Deserialize from a reader, nothing here catches exceptions.
                return System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            }
        }
    }
}
