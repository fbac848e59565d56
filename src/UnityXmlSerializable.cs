/*
 * Lets subclasses save themselves as XML and be read back. Save serializes the runtime subclass to
 * an indented UTF-8 file, replacing any existing one. Load and LoadFromText rebuild a T from a
 * file or from a string.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class UnityXmlSerializable
{
    private System.Xml.XmlWriterSettings WriterSettings = new System.Xml.XmlWriterSettings()
    {
        Encoding = System.Text.Encoding.UTF8,
        ConformanceLevel = System.Xml.ConformanceLevel.Document,
        OmitXmlDeclaration = false,
        CloseOutput = true,
        Indent = true,
        NewLineHandling = System.Xml.NewLineHandling.Replace,
    };

    public void Save(string path)
    {
        // Uses the runtime type, so the subclass's fields are written and not only the base ones.
        var serializer = new XmlSerializer(this.GetType());
        using (var stream = System.IO.File.CreateText(path))
        {
            using (var writer = System.Xml.XmlWriter.Create(stream, this.WriterSettings))
            {
                serializer.Serialize(writer, this);
            }
        }
    }

    public static T Load<T>(string path) where T : UnityXmlSerializable
    {
        var serializer = new XmlSerializer(typeof(T));
        // Opens read-only with FileMode.Open, which throws if the file does not exist rather than
        // creating it.
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            return serializer.Deserialize(stream) as T;
        }
    }


    public static T LoadFromText<T>(string text) where T : UnityXmlSerializable
    {
        var serializer = new XmlSerializer(typeof(T));
        return serializer.Deserialize(new StringReader(text)) as T;
    }
}
