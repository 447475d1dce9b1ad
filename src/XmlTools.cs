/*
 * Loads and saves XML for serializable types. The loaders close any earlier reader, then keep a
 * new XmlReader and XmlSerializer in shared static fields, which the caller reads through the
 * returned reader and Serializer, so only one load is open at a time and ReleaseReader should
 * follow deserializing. Optional schema checks run on a separate XmlDocument built from the same
 * data. LoadExternalFileWithSchema deserializes only after validation passes, and SaveToFile
 * writes with a serializer of its own.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using System.Text;

public static class XmlTools
{
    private static XmlSerializer _serializer = null;
    private static XmlReader _reader = null;

    public static XmlReader LoadFromTextAsset(TextAsset data, TextAsset schema, Type myType)
    {
        // Any reader from a previous load is closed first, so a null data asset leaves both
        // statics null.
        ReleaseReader();

        if (data == null)
            return null;

        MemoryStream DataStream = new MemoryStream(data.bytes);
        if (DataStream == null)
            return null;

        // The caller deserializes from this reader with Serializer.
        _reader = XmlReader.Create(DataStream);
        _serializer = new XmlSerializer(myType);

        if (schema != null)
        {
            XmlDocument Document = new XmlDocument();
            // The document reads a stream of its own, so the returned reader stays at the start.
            Document.Load(XmlReader.Create(new MemoryStream(data.bytes)));
            ValidateDocument(schema, Document);
        }

        return _reader;
    }
    public static XmlReader LoadFromFile(string datafile, string schemafile, System.Type myType)
    {
        // Names are Resources paths; a missing data asset loads as null, which LoadFromTextAsset
        // returns as a null reader.
        TextAsset DataAsset = (TextAsset)Resources.Load(datafile, typeof(TextAsset));
        TextAsset SchemaAsset = null;
        // An empty or null schema name skips validation.
        if (!String.IsNullOrEmpty(schemafile))
            SchemaAsset = (TextAsset)Resources.Load(schemafile, typeof(TextAsset));

        return LoadFromTextAsset(DataAsset, SchemaAsset, myType);
    }
    public static XmlDocument CheckSchema(TextAsset ta)
    {
        MemoryStream XmlInputStream = new MemoryStream(ta.bytes);
        XmlReader reader = XmlReader.Create(XmlInputStream);

        XmlDocument doc = new XmlDocument();
        try
        {
            // Parses only, with no schema; a parse error is swallowed and the document is returned
            // as it stands.
            doc.Load(reader); // This will throw an exception if the file is not valid
        }
        catch (Exception)
        {
        }
        return doc;
    }

    public static void Save(string filename, XmlDocument doc)
    {
        // Writes only when a file already exists at the path, overwriting it as UTF-8; otherwise
        // nothing is written.
        if (File.Exists(filename))
        {
            using (TextWriter tw = new StreamWriter(filename, false, Encoding.UTF8))
            {
                doc.Save(tw);
            }
        }
    }

    private static void ValidationHandler(UnityEngine.Object sender, ValidationEventArgs args)
    {
        if (args.Severity == XmlSeverityType.Warning)
        {
        }
        else if (args.Severity == XmlSeverityType.Error)
        {
            throw new Exception("Error: " + args.Message);
        }
    }

    /// <summary>
    /// This overload is the one chosen for the ValidationEventHandler delegate; it ignores
    /// warnings and throws on errors, which ValidateDocument catches.
    /// </summary>
    private static void ValidationHandler(object sender, ValidationEventArgs args)
    {
        switch (args.Severity)
        {
            case XmlSeverityType.Error:
                throw new Exception("Error: " + args.Message);
            case XmlSeverityType.Warning:
                break;
        }
    }

    /// <summary>
    /// Set by the latest load or Save(string, Type, object) and cleared by ReleaseReader.
    /// </summary>
    public static XmlSerializer Serializer
    {
        get { return _serializer; }
    }

    /// <summary>
    /// Returns true once the writer has closed; it never returns false, as a serialization error
    /// throws instead.
    /// </summary>
    public static bool Save(string destinationFile, Type type, object obj)
    {
        // Closes any open reader and replaces the shared serializer, so a load still being read
        // loses both.
        ReleaseReader();

        _serializer = new XmlSerializer(type);

        XmlWriterSettings writerSettings = new XmlWriterSettings();
        writerSettings.Indent = true;
        // Indents elements and puts each attribute on its own line.
        writerSettings.NewLineOnAttributes = true;

        bool saved = false;
        using (XmlWriter writer = XmlWriter.Create(destinationFile, writerSettings))
        {
            _serializer.Serialize(writer, obj);

            saved = true;
        }

        return saved;
    }

    private static bool ValidateDocument(TextAsset schema, XmlDocument document)
    {
        try
        {
            // Adding with a null namespace uses the schema's own target namespace.
            MemoryStream SchemaStream = new MemoryStream(schema.bytes);
            XmlReader schemaReader = XmlReader.Create(SchemaStream);
            document.Schemas.Add(null, schemaReader);
            ValidationEventHandler eventHandler = new ValidationEventHandler(ValidationHandler);
            document.Validate(eventHandler);
        }
        catch (Exception)
        {
            // Errors thrown by ValidationHandler, unreadable schemas and a null schema asset all
            // end here as false.
            return false;
        }

        return true;
    }

    public static XmlReader LoadFromFile(string datafile, bool useSchema, TextAsset schemaAsset, System.Type myType)
    {
        ReleaseReader();

        try
        {
            _serializer = new XmlSerializer(myType);
            // Any exception in this block returns null, including a missing or malformed file when
            // the document is loaded for validation.
            _reader = new XmlTextReader(datafile);

            if (useSchema)
            {
                XmlDocument Document = new XmlDocument();
                // The file is parsed a second time into a document, so _reader is not advanced by
                // validation.
                Document.Load(datafile);

                ValidateDocument(schemaAsset, Document);
            }
        }
        catch (Exception)
        {
            return null;
        }

        return _reader;
    }
    
    public static XmlReader LoadFromFile(string datafile, bool useSchema, string schema, System.Type myType)
    {
        // With useSchema true and an empty schema name, the asset stays null and ValidateDocument
        // returns false from its catch.
        TextAsset SchemaAsset = null;
        if (!String.IsNullOrEmpty(schema))
            SchemaAsset = (TextAsset)Resources.Load(schema, typeof(TextAsset));

        return LoadFromFile(datafile, useSchema, SchemaAsset, myType);
    }
    
    public static void ReleaseReader()
    {
        if (_reader != null)
        {
            // Calling this with nothing open does nothing.
            _reader.Close();
            _reader = null;
        }

        if (_serializer != null)
        {
            _serializer = null;
        }
    }
    
    /// <summary>
    /// doc is validated against the schema; the data is parsed again from the file for
    /// deserializing.
    /// </summary>
    public static bool LoadExternalFileWithSchema(string datafile, string schemafile, System.Type myType, ref System.Object output)
    {
        try
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(datafile);

            // Here schemafile is a file path or URI, not a Resources name.
            doc.Schemas.Add(null, schemafile);
            // A validation error throws from ValidationHandler, skipping deserialization; the
            // catch turns it into false and leaves output unchanged.
            doc.Validate(new ValidationEventHandler(ValidationHandler));

            _serializer = new XmlSerializer(myType);
            // The using block closes this reader, so unlike the loaders it is not kept in _reader,
            // though _serializer stays set.
            using (XmlReader xmlReader = new XmlTextReader(datafile))
            {
                output = _serializer.Deserialize(xmlReader);
            }

            return true;
        }
        catch (Exception)
        {
        }

        return false;
    }

    public static void SaveToFile(string path, System.Type myType, ref UnityEngine.Object data)
    {
        // A local serializer leaves the shared statics untouched; data is passed by ref but never
        // reassigned.
        XmlSerializer ser = new XmlSerializer(myType);
        XmlWriterSettings writerSettings = new XmlWriterSettings();
        writerSettings.Indent = true;
        writerSettings.NewLineOnAttributes = true;

        using (XmlWriter writer = XmlWriter.Create(path, writerSettings))
        {
            ser.Serialize(writer, data);
        }
    }
}
