namespace ObroLor.PLC.Model
{
    /// <summary>
    /// Tag, attribute and column names must match the template XML and model file exactly, since
    /// lookups compare them as plain text.
    /// </summary>
    public static class ModelTemplateDefinition
    {
        // for xml tags
        public static string ModelRoot = "ModelTemplate";
        public static string DescriptionRoot = "Description";
        public static string DSRoot = "DataStructure";

        // for generic element
        public static string Element = "Element";
        public static string AttrbName = "Name";
        public static string AttrbDataType = "DataType";
        public static string AttrbDesc = "Desc";

        // For datatable column.
        public static string DescTableName = "Name";
        public static string DescTableValue = "Description";

        // For primary key
        public static string IDKeyMark = "IDKey";

        // For Model file structure
        public static string ModelFileDelimiter = ";";
    }
}
