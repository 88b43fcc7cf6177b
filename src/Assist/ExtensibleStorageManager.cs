/*
 * Stores the public properties of a plain object on a Revit element as an extensible-storage
 * entity, and reads them back into a new instance of the same type. The schema is keyed by a
 * caller-supplied GUID and named after the object's type. CreateSchema builds it on first use from
 * the object's properties. Both WriteToElement and ReadFromElement do nothing when the schema name
 * differs from the type name. Only string, int, double and bool properties carry values, and
 * doubles go through the custom spec and unit.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Assist
{
    public class ExtensibleStorageManager
    {
        /// <summary>
        /// Returns an existing schema for the GUID unchanged; otherwise it adds one simple field
        /// per public property inside its own transaction. Any exception rolls back and returns
        /// null, so callers must check for null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Schema CreateSchema(Document doc, Guid schemaGuid, Object obj)
        {
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema == null)
            {
                Transaction transaction = new Transaction(doc, "CreateSchema");
                try
                {
                    transaction.Start();
                    SchemaBuilder schemaBuilder = new SchemaBuilder(schemaGuid);
                    Type typeObj = obj.GetType();
                    schemaBuilder.SetSchemaName(typeObj.Name);
                    foreach (PropertyInfo property in typeObj.GetProperties())
                    {
                        Type t = property.PropertyType;
                        FieldBuilder fieldBuilder = schemaBuilder.AddSimpleField(property.Name, t);
                        // Double fields need a spec. SpecTypeId.Custom pairs with the
                        // UnitTypeId.Custom used when setting and getting values below.
                        if (t.Name == "Double")
                        {
                            fieldBuilder.SetSpec(SpecTypeId.Custom);
                        }
                    }
                    schema = schemaBuilder.Finish();
                    transaction.Commit();
                }
                catch
                {
                    transaction.RollBack();
                }
            }
            return schema;
        }

        //将数据写入到构件中
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteToElement(Element elem, Guid schemaGuid,Object obj)
        {
            Document doc = elem.Document;
            Transaction transaction = new Transaction(doc, "setData");
            // The schema transaction is committed before this method starts its own. This keeps
            // only one transaction open on the document at a time.
            Schema schema = CreateSchema(doc, schemaGuid, obj);
            // The name check stops a GUID already bound to another type's schema from being
            // written with this object's properties.
            if (schema != null && schema.SchemaName == obj.GetType().Name)
            {
                try
                {
                    transaction.Start();
                    Entity entity = new Entity(schema);
                    foreach (PropertyInfo property in obj.GetType().GetProperties())
                    {
                        Field field = schema.GetField(property.Name);
                        Object value = property.GetValue(obj, null);
                        Type t = property.PropertyType;
                        // Properties of other types get no value set on the entity.
                        if (t.Name == "String")
                        {
                            entity.Set<string>(field, (string)value);
                        }
                        else if (t.Name == "Int32")
                        {
                            entity.Set<int>(field, (int)value);
                        }
                        else if (t.Name == "Double")
                        {
                            entity.Set<double>(field, (double)value, UnitTypeId.Custom);
                        }
                        else if (t.Name == "Boolean")
                        {
                            entity.Set<bool>(field, (bool)value);
                        }
                    }
                    // Failures roll back and are swallowed, so the caller gets no sign that
                    // nothing was stored.
                    elem.SetEntity(entity);

                    transaction.Commit();
                }
                catch
                {
                    transaction.RollBack();
                }
            }
        }

        //将构件中的数据读取出来
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ReadFromElement<T>(Element elem, Guid schemaGuid)
        {
            T myProperty = (T)Activator.CreateInstance(typeof(T));
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema != null && schema.SchemaName == typeof(T).Name)
            {
                try
                {
                    Entity entity = elem.GetEntity(Schema.Lookup(schemaGuid));
                    if(entity != null)
                    {
                        foreach (PropertyInfo property in myProperty.GetType().GetProperties())
                        {
                            Field field = schema.GetField(property.Name);
                            Type t = property.PropertyType;
                            if (t.Name == "String")
                            {
                                string value = entity.Get<string>(field);
                                property.SetValue(myProperty, value, null);
                            }
                            else if (t.Name == "Int32")
                            {
                                int value = entity.Get<int>(field);
                                property.SetValue(myProperty, value, null);
                            }
                            else if (t.Name == "Double")
                            {
                                // Reads with UnitTypeId.Custom to match the unit WriteToElement
                                // used, so the number round-trips unconverted.
                                double value = entity.Get<double>(field, UnitTypeId.Custom);
                                property.SetValue(myProperty, value, null);
                            }
                            else if (t.Name == "Boolean")
                            {
                                bool value = entity.Get<bool>(field);
                                property.SetValue(myProperty, value, null);
                            }
                        }

                    }
                }
                catch
                {

                }
            }
            return myProperty;
        }

    }
}
