// Stand-in for Autodesk Revit's API (RevitAPI.dll): extensible storage, schemas of simple fields
// and the entities that elements keep. Revit itself does not run here.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>A field of a schema: the key of its value in an entity.</summary>
    public class Field
    {
        internal Field() { }
    }

    public class Schema
    {
        static readonly Dictionary<Guid, Schema> schemas = new Dictionary<Guid, Schema>();
        readonly Dictionary<string, Field> fields;

        internal Schema(Guid guid, string name, Dictionary<string, Field> fields)
        {
            GUID = guid;
            SchemaName = name;
            this.fields = fields;
            schemas[guid] = this;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }

        public static Schema Lookup(Guid guid)
        {
            Schema schema;
            return schemas.TryGetValue(guid, out schema) ? schema : null;
        }

        public Field GetField(string name)
        {
            Field field;
            return fields.TryGetValue(name, out field) ? field : null;
        }
    }

    public class SchemaBuilder
    {
        readonly Guid guid;
        readonly Dictionary<string, Field> fields = new Dictionary<string, Field>();
        string name;

        public SchemaBuilder(Guid guid)
        {
            this.guid = guid;
        }

        public void SetSchemaName(string name) => this.name = name;

        public void AddSimpleField(string name, Type type) => fields[name] = new Field();

        public Schema Finish() => new Schema(guid, name, fields);
    }

    public class Entity
    {
        readonly Dictionary<Field, object> values = new Dictionary<Field, object>();

        public Entity(Schema schema)
        {
            Schema = schema;
        }

        public Schema Schema { get; }

        public void Set<T>(Field field, T value) => values[field] = value;

        public T Get<T>(Field field)
        {
            object value;
            return values.TryGetValue(field, out value) ? (T)value : default(T);
        }
    }
}
