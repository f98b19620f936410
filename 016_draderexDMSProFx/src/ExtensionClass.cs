/*
 * Resets one field of an entity to the default value declared in its field schema, but only when
 * that field exists and may be written.
 */
using Procad.ProfileNT.DomainModel;
using Procad.ProfileNT.DomainModel.Util;
using System.Linq;

namespace draderex.DMS.ProFx
{
    /// <summary>
    /// The ExtensionClass
    /// </summary>
    public static class ExtensionClass
    {
        #region Methods

        /// <summary>
        /// The SetDefaultValue
        /// </summary>
        /// <param name="source">The source<see cref="IEntity"/></param>
        /// <param name="fieldName">The fieldName<see cref="QName"/></param>
        public static void SetDefaultValue(this IEntity source, QName fieldName)
        {
            if (fieldName == QName.Empty)
            {
                return;
            }
            // Only a field that is not read-only, not a system field and not a primary key
            // qualifies, and QUtils.Equals compares names within the entity's context. If no field
            // matches, the value is left untouched and nothing signals it.
            IFieldSchema? fieldSchema = source.FieldSchemata().Where(f => !f.IsReadOnly).Where(f => !f.IsSystemField).Where(f => !f.IsPrimaryKeyField).Where(f => QUtils.Equals(f.FieldName, fieldName, source.Context)).FirstOrDefault();

            if (fieldSchema != null)
            {
                source.Set<object>(fieldName, fieldSchema.DefaultValue);
            }
        }

        #endregion Methods
    }
}
