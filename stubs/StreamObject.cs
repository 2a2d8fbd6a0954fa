// Stand-in for the maker's data layer (Dot.StreamObject), which cannot be had: a small working
// replacement over SQLite (Mono.Data.Sqlite) with only the members that the screen calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Mono.Data.Sqlite;
using Ixlelin.Framework;

namespace Dot.StreamObject
{
    public class EntityObject
    {
        /// <summary>
        /// True once the row was read from, or written to, the database.
        /// </summary>
        public bool Verified { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        public string Name { get; set; } = "";
        public string TableName { get; set; } = "";
        public string ColumnName { get; set; } = "";
    }

    public class LogisticException : Exception
    {
        public LogisticException(string name, string logistic, string refx)
            : base(name + ": " + logistic + " " + refx)
        {
            Name = name;
            Logistic = logistic;
            Refx = refx;
        }

        public string Name { get; private set; }
        public string Logistic { get; private set; }
        public string Refx { get; private set; }
    }

    public static class Util
    {
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }

    public static class ZZTrace
    {
        // Debug tracing is off in the stand-in.
        public static void Debug(string file, string message, params object[] args)
        {
        }

        public static void Error(string file, object error)
        {
            Console.Error.WriteLine("ERROR " + file + " " + error);
        }
    }

    /// <summary>
    /// One connection to the SQLite file; Writeable opens a transaction that Close rolls back
    /// unless it was committed. Values always travel as parameters @p0, @p1...
    /// </summary>
    public class StreamContext
    {
        private readonly string _DbName;
        private SqliteConnection _Connection;
        private SqliteTransaction _Transaction;
        // Parameter values of the statements that ZZQLite.Make built, by statement text.
        internal readonly Dictionary<string, List<object>> Parameters = new Dictionary<string, List<object>>();

        public StreamContext(string dbName)
        {
            _DbName = dbName;
        }

        private SqliteConnection Connection
        {
            get
            {
                if (_Connection == null)
                {
                    _Connection = new SqliteConnection("Data Source=" + _DbName + ";FailIfMissing=True");
                    _Connection.Open();
                }
                return _Connection;
            }
        }

        public bool Writeable
        {
            get { return _Transaction != null; }
            set
            {
                if (value && _Transaction == null)
                {
                    _Transaction = Connection.BeginTransaction();
                }
            }
        }

        public void Commit()
        {
            if (_Transaction != null)
            {
                _Transaction.Commit();
                _Transaction = null;
            }
        }

        public void RollBack()
        {
            if (_Transaction != null)
            {
                _Transaction.Rollback();
                _Transaction = null;
            }
        }

        public void Close()
        {
            RollBack();
            if (_Connection != null)
            {
                _Connection.Close();
                _Connection = null;
            }
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
        {
            return Select(criteria).ConvertAll(entity => (T)entity);
        }

        /// <summary>
        /// The first row that meets the criteria, or null.
        /// </summary>
        public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
        {
            List<EntityObject> entities = Select(criteria);
            return entities.Count > 0 ? entities[0] : null;
        }

        /// <summary>
        /// Reads the row with the entity's primary key into it.
        /// </summary>
        public void RetrieveEntity(EntityObject entity)
        {
            EntityMap map = EntityMap.Of(entity.GetType());
            List<object> values = new List<object>();
            List<EntityObject> found = Select(map, KeyWhere(map, entity, values), values, "", 1);
            if (found.Count > 0)
            {
                foreach (PropertyInfo property in map.Columns.Values)
                {
                    property.SetValue(entity, property.GetValue(found[0]));
                }
                entity.Verified = true;
            }
        }

        /// <summary>
        /// UPDATE by key for a Verified entity, else INSERT.
        /// </summary>
        public void SaveChanges(EntityObject entity)
        {
            EntityMap map = EntityMap.Of(entity.GetType());
            List<object> values = new List<object>();
            List<string> names = new List<string>();
            List<string> marks = new List<string>();
            List<string> sets = new List<string>();
            foreach (KeyValuePair<string, PropertyInfo> column in map.Columns)
            {
                values.Add(column.Value.GetValue(entity));
                names.Add("\"" + column.Key + "\"");
                marks.Add("@p" + (values.Count - 1));
                sets.Add(names[names.Count - 1] + " = " + marks[marks.Count - 1]);
            }
            if (entity.Verified)
            {
                Execute("UPDATE \"" + map.Table + "\" SET " + string.Join(", ", sets) + " WHERE " + KeyWhere(map, entity, values), values);
            }
            else
            {
                Execute("INSERT INTO \"" + map.Table + "\" (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", marks) + ")", values);
            }
            entity.Verified = true;
        }

        public void DeleteEntity(EntityObject entity)
        {
            EntityMap map = EntityMap.Of(entity.GetType());
            List<object> values = new List<object>();
            Execute("DELETE FROM \"" + map.Table + "\" WHERE " + KeyWhere(map, entity, values), values);
        }

        private List<EntityObject> Select(CriteriaRetrieve criteria)
        {
            EntityMap map = EntityMap.Of(criteria.EntityType);
            List<object> values = new List<object>();
            return Select(map, criteria.Where(map, values), values, criteria.Order(map), criteria.Top);
        }

        private List<EntityObject> Select(EntityMap map, string where, List<object> values, string order, int top)
        {
            List<string> names = new List<string>(map.Columns.Keys);
            string sql = "SELECT \"" + string.Join("\", \"", names) + "\" FROM \"" + map.Table + "\"" + (where == "" ? "" : " WHERE " + where) + order;
            List<EntityObject> entities = new List<EntityObject>();
            foreach (object[] row in Read(sql, values, top, null))
            {
                EntityObject entity = (EntityObject)Activator.CreateInstance(map.Type);
                for (int i = 0; i < names.Count; i++)
                {
                    PropertyInfo property = map.Columns[names[i]];
                    if (!(row[i] is DBNull))
                    {
                        property.SetValue(entity, Convert.ChangeType(row[i], property.PropertyType, CultureInfo.InvariantCulture));
                    }
                }
                entity.Verified = true;
                entities.Add(entity);
            }
            return entities;
        }

        private string KeyWhere(EntityMap map, EntityObject entity, List<object> values)
        {
            List<string> terms = new List<string>();
            foreach (string key in Keys(map.Table))
            {
                values.Add(map.Columns[key].GetValue(entity));
                terms.Add("\"" + key + "\" = @p" + (values.Count - 1));
            }
            return string.Join(" AND ", terms);
        }

        /// <summary>
        /// The primary key columns, from the table's own definition.
        /// </summary>
        internal List<string> Keys(string table)
        {
            List<string> keys = new List<string>();
            foreach (VContexts column in Rows("PRAGMA table_info(\"" + table.Replace("\"", "\"\"") + "\")"))
            {
                if (column.getInteger("pk") > 0)
                {
                    keys.Add(column.getValue("name"));
                }
            }
            return keys;
        }

        private SqliteCommand Command(string sql, IList<object> values)
        {
            SqliteCommand command = Connection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = _Transaction;
            for (int i = 0; i < values.Count; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }

        private void Execute(string sql, IList<object> values)
        {
            using (SqliteCommand command = Command(sql, values))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// At most top rows (0: all) of a SELECT; names, when given, gets the column names.
        /// </summary>
        internal List<object[]> Read(string sql, IList<object> values, int top, List<string> names)
        {
            List<object[]> rows = new List<object[]>();
            using (SqliteCommand command = Command(sql, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; names != null && i < reader.FieldCount; i++)
                {
                    names.Add(reader.GetName(i));
                }
                while ((top <= 0 || rows.Count < top) && reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            }
            return rows;
        }

        internal List<VContexts> Rows(string sql, params object[] values)
        {
            List<string> names = new List<string>();
            List<VContexts> rows = new List<VContexts>();
            foreach (object[] row in Read(sql, values, 0, names))
            {
                VContexts item = new VContexts();
                for (int i = 0; i < names.Count; i++)
                {
                    item[names[i]] = Convert.ToString(row[i], CultureInfo.InvariantCulture);
                }
                rows.Add(item);
            }
            return rows;
        }

        /// <summary>
        /// The first row, or an empty one.
        /// </summary>
        internal VContexts First(string sql, params object[] values)
        {
            List<VContexts> rows = Rows(sql, values);
            return rows.Count > 0 ? rows[0] : new VContexts();
        }
    }

    /// <summary>
    /// An entity type's table and its mapped columns.
    /// </summary>
    internal class EntityMap
    {
        internal Type Type;
        internal string Table = "";
        internal Dictionary<string, PropertyInfo> Columns = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);

        internal static EntityMap Of(Type type)
        {
            EntityMap map = new EntityMap();
            map.Type = type;
            foreach (PropertyInfo property in type.GetProperties())
            {
                AttributeMapping mapping = (AttributeMapping)Attribute.GetCustomAttribute(property, typeof(AttributeMapping));
                if (mapping != null && mapping.ColumnName != "")
                {
                    map.Table = mapping.TableName;
                    map.Columns[mapping.ColumnName] = property;
                }
            }
            return map;
        }

        /// <summary>
        /// The quoted column for a bare or table-qualified name of a mapped column, else null.
        /// </summary>
        internal string Column(string name)
        {
            int dot = name.LastIndexOf('.');
            if (dot >= 0 && !name.Substring(0, dot).Equals(Table, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string column = name.Substring(dot + 1);
            return Columns.ContainsKey(column) ? "\"" + column + "\"" : null;
        }
    }

    public class CriteriaRetrieve
    {
        internal readonly Type EntityType;
        private readonly List<Condition> _Conditions = new List<Condition>();
        private readonly List<KeyValuePair<string, bool>> _Order = new List<KeyValuePair<string, bool>>();

        public CriteriaRetrieve(Type entityType)
        {
            EntityType = entityType;
        }

        /// <summary>
        /// At most this many rows; 0 reads all.
        /// </summary>
        public int Top { get; set; }

        public void OrderBy(string column, bool ascending)
        {
            _Order.Add(new KeyValuePair<string, bool>(column, ascending));
        }

        public Condition NewCondition()
        {
            Condition condition = new Condition();
            _Conditions.Add(condition);
            return condition;
        }

        internal string Where(EntityMap map, List<object> values)
        {
            return string.Join(" AND ", Condition.Sql(_Conditions, map, values));
        }

        internal string Order(EntityMap map)
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, bool> order in _Order)
            {
                string column = map.Column(order.Key);
                if (column != null)
                {
                    parts.Add(column + (order.Value ? " ASC" : " DESC"));
                }
            }
            return parts.Count == 0 ? "" : " ORDER BY " + string.Join(", ", parts);
        }
    }

    /// <summary>
    /// Terms are ANDed; each NewCondition() makes a group, the groups are ORed together and the
    /// result ANDed with the terms. A name that is empty or not a mapped column adds nothing.
    /// </summary>
    public class Condition
    {
        private readonly List<Tuple<string, string, object>> _Terms = new List<Tuple<string, string, object>>();
        private readonly List<Condition> _Groups = new List<Condition>();

        public void Equals(string column, object value)
        {
            _Terms.Add(Tuple.Create(column, "=", value));
        }

        public void GreaterThan(string column, object value)
        {
            _Terms.Add(Tuple.Create(column, ">", value));
        }

        public void LessThan(string column, object value)
        {
            _Terms.Add(Tuple.Create(column, "<", value));
        }

        /// <summary>
        /// A lookup match: the column holds the text.
        /// </summary>
        public void Expression(string column, string text)
        {
            _Terms.Add(Tuple.Create(column, "LIKE", (object)("%" + text + "%")));
        }

        public Condition NewCondition()
        {
            Condition group = new Condition();
            _Groups.Add(group);
            return group;
        }

        internal string Sql(EntityMap map, List<object> values)
        {
            List<string> parts = new List<string>();
            foreach (Tuple<string, string, object> term in _Terms)
            {
                string column = map.Column(term.Item1);
                if (column != null)
                {
                    values.Add(term.Item3);
                    parts.Add(column + " " + term.Item2 + " @p" + (values.Count - 1));
                }
            }
            List<string> groups = Sql(_Groups, map, values);
            if (groups.Count > 0)
            {
                parts.Add("(" + string.Join(" OR ", groups) + ")");
            }
            return parts.Count == 0 ? "" : "(" + string.Join(" AND ", parts) + ")";
        }

        // The SQL of each condition that adds something.
        internal static List<string> Sql(List<Condition> conditions, EntityMap map, List<object> values)
        {
            List<string> parts = new List<string>();
            foreach (Condition condition in conditions)
            {
                string sql = condition.Sql(map, values);
                if (sql != "")
                {
                    parts.Add(sql);
                }
            }
            return parts;
        }
    }

    public class QueryRows
    {
        private readonly StreamContext _Context;
        private List<object[]> _Rows = new List<object[]>();
        private int _Index;

        public QueryRows(StreamContext context)
        {
            _Context = context;
        }

        public string CommandText { get; set; } = "";

        /// <summary>
        /// At most this many rows; 0 reads all.
        /// </summary>
        public int Top { get; set; }

        public void Open()
        {
            List<object> values;
            _Context.Parameters.TryGetValue(CommandText, out values);
            _Rows = _Context.Read(CommandText, values ?? new List<object>(), Top, null);
            _Index = 0;
        }

        public bool EOF
        {
            get { return _Index >= _Rows.Count; }
        }

        public object this[int index]
        {
            get { return _Rows[_Index][index]; }
        }

        public void MoveNext()
        {
            _Index++;
        }

        public void Close()
        {
            _Rows.Clear();
        }
    }

    /// <summary>
    /// Rows with declared columns, each with its PK_DATA key.
    /// </summary>
    public class Wxf
    {
        internal readonly List<AttributeMapping> Columns = new List<AttributeMapping>();
        internal readonly List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();
        private Dictionary<string, object> _Row = new Dictionary<string, object>();

        public void XDeclareStart()
        {
            Columns.Clear();
            Rows.Clear();
        }

        public void XDeclare(AttributeMapping mapping)
        {
            Columns.Add(mapping);
        }

        public void XDeclareFinal()
        {
        }

        public void AddNew()
        {
            _Row = new Dictionary<string, object>();
        }

        public object this[string name]
        {
            set { _Row[name] = value; }
        }

        public string PK_DATA
        {
            set { _Row["PK_DATA"] = value; }
        }

        public void Update()
        {
            if (!Rows.Contains(_Row))
            {
                Rows.Add(_Row);
            }
        }
    }
}
