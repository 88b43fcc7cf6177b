// Stand-in for Autodesk Revit's API (RevitAPI.dll): extensible storage, schemas of simple fields
// and the entities that elements keep. Revit itself does not run here. A floating-point field needs a spec
// when it is built and a unit on each Set and Get; only the custom unit (no conversion) is modelled.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>An identifier of a spec or unit; the stand-in's identifiers are compared by reference.</summary>
    public class ForgeTypeId
    {
        internal ForgeTypeId() { }
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Custom { get; } = new ForgeTypeId();
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Custom { get; } = new ForgeTypeId();
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>A field of a schema: the key of its value in an entity.</summary>
    public class Field
    {
        internal Field(Type type)
        {
            NeedsUnits = type == typeof(double) || type == typeof(float) || type == typeof(XYZ);
        }

        internal bool NeedsUnits { get; }
        internal ForgeTypeId Spec { get; set; }

        internal void CheckUnit(ForgeTypeId unit)
        {
            if (unit == null ? NeedsUnits : Spec != SpecTypeId.Custom || unit != UnitTypeId.Custom)
            {
                throw new ArgumentException("The unit is not compatible with the field description.");
            }
        }
    }

    public class FieldBuilder
    {
        readonly Field field;

        internal FieldBuilder(Field field)
        {
            this.field = field;
        }

        public FieldBuilder SetSpec(ForgeTypeId specTypeId)
        {
            if (!field.NeedsUnits)
            {
                throw new InvalidOperationException("The field type does not utilize unit conversions.");
            }
            field.Spec = specTypeId;
            return this;
        }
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

        public FieldBuilder AddSimpleField(string name, Type type) => new FieldBuilder(fields[name] = new Field(type));

        /// <summary>
        /// Only the specs are checked here; Revit's Finish also throws when no schema name has been
        /// set.
        /// </summary>
        public Schema Finish()
        {
            foreach (KeyValuePair<string, Field> field in fields)
            {
                if (field.Value.NeedsUnits && field.Value.Spec == null)
                {
                    throw new InvalidOperationException("The field " + field.Key + " needs a spec.");
                }
            }
            return new Schema(guid, name, fields);
        }
    }

    public class Entity
    {
        readonly Dictionary<Field, object> values = new Dictionary<Field, object>();

        public Entity(Schema schema)
        {
            Schema = schema;
        }

        public Schema Schema { get; }

        public void Set<T>(Field field, T value) => Set(field, value, null);

        /// <summary>
        /// Any value is stored without checking it against the field's type or the entity's schema,
        /// while Revit throws when they don't match.
        /// </summary>
        public void Set<T>(Field field, T value, ForgeTypeId unitTypeId)
        {
            field.CheckUnit(unitTypeId);
            values[field] = value;
        }

        public T Get<T>(Field field) => Get<T>(field, null);

        public T Get<T>(Field field, ForgeTypeId unitTypeId)
        {
            field.CheckUnit(unitTypeId);
            object value;
            return values.TryGetValue(field, out value) ? (T)value : default(T);
        }
    }
}
