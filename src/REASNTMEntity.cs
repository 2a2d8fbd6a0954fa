/*
 * Represents one row of the REASNTM table as a plain object derived from EntityObject. Each public
 * property only reads or writes its own private backing field, and each carries an
 * AttributeMapping that names REASNTM and the column it stands for. The properties cover the
 * reason code and name, the add and change dates and users, six security code strings and an
 * integer security right. No member computes or checks anything, so whatever a caller stores is
 * returned unchanged.
 */
using System;

using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// One row of REASNTM, the reason code table.
    /// </summary>
    public class REASNTMEntity : EntityObject
    {
        /// <summary>
        /// Each string backing field starts as an empty string, so a new instance reads "" rather
        /// than null for every unset text column; the setters do no checking, so a caller can still
        /// store null.
        /// </summary>
        private string _REASN_CODE = "";
        /// <summary>
        /// The column is named in the attribute rather than taken from the property name, so
        /// renaming a property leaves the column it maps to unchanged; the table and column
        /// arguments have to be kept matching the REASNTM definition.
        /// </summary>
        [AttributeMapping(TableName = "REASNTM", ColumnName = "REASN_CODE")]
        public string REASN_CODE
        {
            get { return _REASN_CODE; }
            set { _REASN_CODE = value; }
        }

        private string _REASN_NAME01 = "";
        [AttributeMapping(TableName = "REASNTM", ColumnName = "REASN_NAME01")]
        public string REASN_NAME01
        {
            get { return _REASN_NAME01; }
            set { _REASN_NAME01 = value; }
        }

        /// <summary>
        /// The DateTime backing fields have no initializer, so an unset add or change date reads
        /// DateTime.MinValue, not the current time.
        /// </summary>
        private DateTime _ZADD_DATE;
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE
        {
            get { return _ZADD_DATE; }
            set { _ZADD_DATE = value; }
        }

        private string _ZADD_USER = "";
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZADD_USER")]
        public string ZADD_USER
        {
            get { return _ZADD_USER; }
            set { _ZADD_USER = value; }
        }

        private DateTime _ZCHG_DATE;
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE
        {
            get { return _ZCHG_DATE; }
            set { _ZCHG_DATE = value; }
        }

        private string _ZCHG_USER = "";
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER
        {
            get { return _ZCHG_USER; }
            set { _ZCHG_USER = value; }
        }

        private string _ZSECURITY_CODE1 = "";
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1
        {
            get { return _ZSECURITY_CODE1; }
            set { _ZSECURITY_CODE1 = value; }
        }

        private string _ZSECURITY_CODE2 = "";
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2
        {
            get { return _ZSECURITY_CODE2; }
            set { _ZSECURITY_CODE2 = value; }
        }

        private string _ZSECURITY_CODE3 = "";
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3
        {
            get { return _ZSECURITY_CODE3; }
            set { _ZSECURITY_CODE3 = value; }
        }

        private string _ZSECURITY_CODE4 = "";
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4
        {
            get { return _ZSECURITY_CODE4; }
            set { _ZSECURITY_CODE4 = value; }
        }

        private string _ZSECURITY_CODE5 = "";
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5
        {
            get { return _ZSECURITY_CODE5; }
            set { _ZSECURITY_CODE5 = value; }
        }

        private string _ZSECURITY_CODE6 = "";
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6
        {
            get { return _ZSECURITY_CODE6; }
            set { _ZSECURITY_CODE6 = value; }
        }

        /// <summary>
        /// Being an int with no initializer, the security right starts at 0 until something sets
        /// it.
        /// </summary>
        private int _ZSECURITY_RIGHT;
        [AttributeMapping(TableName = "REASNTM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT
        {
            get { return _ZSECURITY_RIGHT; }
            set { _ZSECURITY_RIGHT = value; }
        }
    }
}
