// Stand-in for the maker's framework services (Ixlelin.Framework, .Business, .Util), which cannot
// be had: each reads its own table of the SQLite file; only the members that the screen calls.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
    /// <summary>
    /// A string map: a missing name reads "".
    /// </summary>
    public class VContexts
    {
        internal readonly Dictionary<string, string> Items = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string name]
        {
            get { return getValue(name); }
            set { Items[name] = value ?? ""; }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public string getValue(string name)
        {
            string value;
            return Items.TryGetValue(name, out value) ? value : "";
        }

        public int getInteger(string name)
        {
            int value;
            int.TryParse(getValue(name), out value);
            return value;
        }

        public bool getBoolean(string name)
        {
            return IsTrue(getValue(name));
        }

        internal static bool IsTrue(string value)
        {
            return Array.IndexOf(new[] { "1", "Y", "YES", "TRUE" }, value.ToUpperInvariant()) >= 0;
        }

        /// <summary>
        /// The layout that Spliter reads: Base64 of each name=value, joined by '|'.
        /// </summary>
        internal string Encode()
        {
            List<string> pieces = new List<string>();
            foreach (KeyValuePair<string, string> item in Items)
            {
                pieces.Add(ZZGeneral.Base64Encoder(item.Key + "=" + item.Value));
            }
            return string.Join("|", pieces);
        }

        internal static VContexts Decode(string text)
        {
            Spliter spliter = new Spliter(text);
            spliter.DecodeBase64 = true;
            spliter.Split();
            return spliter.Values;
        }
    }

    /// <summary>
    /// Sign-in stand-in: the signed-in sessions ("live blocks") are rows of ZZLIVE.
    /// </summary>
    public class XLiveManagement
    {
        private static readonly XLiveManagement _Instance = new XLiveManagement();

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }

        public string DbName { get; set; } = "";

        /// <summary>
        /// LOGON_ID and LOGON_LANG of a live block; an unknown block reads empty values.
        /// </summary>
        public VContexts this[string block]
        {
            get
            {
                StreamContext context = new StreamContext(DbName);
                try
                {
                    return context.First("SELECT LOGON_ID, LOGON_LANG FROM ZZLIVE WHERE BLOCK_ID = @p0", block);
                }
                finally
                {
                    context.Close();
                }
            }
        }
    }

    public class ZZDocsPermission
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";

        /// <summary>
        /// Whether ZZRIGHT grants the user that right on the screen.
        /// </summary>
        public bool AccessRight(string uid, string logon, string right)
        {
            return Trans.Rows("SELECT 1 FROM ZZRIGHT WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2", uid, logon, right).Count > 0;
        }
    }

    public class ZZDataPermission
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
        public string TABLE_NAME { get; set; } = "";
        public VContexts ACCESS_AUTH { get; private set; } = new VContexts();

        /// <summary>
        /// Loads the user's data rights on TABLE_NAME (SECURITY_CODE1..6, SECURITY_RIGHT).
        /// </summary>
        public void DataAccessRight()
        {
            ACCESS_AUTH = Trans.First("SELECT * FROM ZZDATARIGHT WHERE LOGON_ID = @p0 AND TABLE_NAME = @p1", ZZLOGON_ID, TABLE_NAME);
        }

        public void AccessCondition(Condition condition)
        {
            Restrict(condition);
        }

        public void UpdateCondition(Condition condition)
        {
            Restrict(condition);
        }

        public void DeleteCondition(Condition condition)
        {
            Restrict(condition);
        }

        // Rows whose ZSECURITY_RIGHT is above the user's SECURITY_RIGHT are out of reach.
        private void Restrict(Condition condition)
        {
            condition.LessThan("ZSECURITY_RIGHT", ACCESS_AUTH.getInteger("SECURITY_RIGHT") + 1);
        }
    }

    public class ZZSetting
    {
        public StreamContext Trans { get; set; }
        public string ZZLOGON_ID { get; set; } = "";

        public bool getBoolean(string name, string value)
        {
            VContexts setting = Trans.First("SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0", name);
            return VContexts.IsTrue(setting.Count > 0 ? setting.getValue("SETTING_VALUE") : value);
        }
    }

    public class ZZCaptions
    {
        private readonly VContexts _Captions = new VContexts();

        public string DbName { get; set; } = "";

        public void LoadCaption()
        {
            StreamContext context = new StreamContext(DbName);
            try
            {
                foreach (VContexts row in context.Rows("SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
                {
                    _Captions[row["UID_CODE"] + "." + row["LABEL_ID"]] = row["CAPTION"];
                }
            }
            finally
            {
                context.Close();
            }
        }

        /// <summary>
        /// The caption of the label, or the label itself when none is set.
        /// </summary>
        public string Caption(string uid, string label)
        {
            string caption = _Captions[uid + "." + label];
            return caption == "" ? label : caption;
        }
    }

    public class ZZDefault
    {
        public string UID_CODE { get; set; } = "";
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
        public StreamContext Trans { get; set; }

        /// <summary>
        /// The screen's default for the column when the value is empty, else the value.
        /// </summary>
        public string getDefault(string column, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            VContexts row = Trans.First("SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, column);
            return row.Count > 0 ? row["DEFAULT_VALUE"] : value;
        }
    }

    /// <summary>
    /// The screen's custom field definitions, in ORDINAL order.
    /// </summary>
    public class ZZCDF
    {
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public List<VContexts> ZZCDFS { get; private set; } = new List<VContexts>();

        public void Process()
        {
            ZZCDFS = Trans.Rows("SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
        }
    }

    public class ZZCOLUMN
    {
        public StreamContext Trans { get; set; }
        public bool PK_COLUMN_BIT { get; private set; }

        /// <summary>
        /// Reads whether the column is part of the table's primary key into PK_COLUMN_BIT.
        /// </summary>
        public void getDefault(string table, string column)
        {
            PK_COLUMN_BIT = Trans.Keys(table).Contains(column);
        }
    }

    /// <summary>
    /// Button groups from ZZBTNS. A button that needs a record is off while DATA_STATUS_CODE is
    /// not Verified.
    /// </summary>
    public class ZZBTNS
    {
        public string BTNS_CODE { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string BTN_CLASS_CODE { get; set; } = "";
        public string DATA_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public List<VContexts> BTNS { get; private set; }

        public void Process()
        {
            BTNS = new List<VContexts>();
            foreach (string code in BTNS_CODE.Split(';'))
            {
                foreach (VContexts button in Trans.Rows("SELECT * FROM ZZBTNS WHERE BTNS_CODE = @p0 ORDER BY ORDINAL", code))
                {
                    button["ENABLED"] = button.getBoolean("NEED_DATA") && DATA_STATUS_CODE != "Verified" ? "0" : "1";
                    BTNS.Add(button);
                }
            }
        }
    }

    public class XOption
    {
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
    }

    /// <summary>
    /// Field dependencies; this screen defines none.
    /// </summary>
    public class XDepend
    {
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public List<VContexts> Depends { get; private set; } = new List<VContexts>();

        public void Process()
        {
        }
    }

    public class ZZHDKeyLib
    {
        public StreamContext Trans { get; set; }
    }

    /// <summary>
    /// Loads a query definition (ZZUSQL, its columns in ZZUSQL_COLUMN) into a ZZQLite.
    /// </summary>
    public class ZZSQLStatement
    {
        public StreamContext Trans { get; set; }
        public string UID_CODE { get; set; } = "";
        public string ZZLiveBlock { get; set; } = "";
        public int Restrict { get; set; }
        public ZZQLite oZZQLite { get; private set; }

        public void Process(string code)
        {
            VContexts query = Trans.First("SELECT SQL_TEXT, ORDER_TEXT FROM ZZUSQL WHERE USQL_CODE = @p0", code);
            oZZQLite = new ZZQLite(Trans, query["SQL_TEXT"], query["ORDER_TEXT"], Restrict);
            foreach (VContexts column in Trans.Rows("SELECT NAME, TABLE_NAME, COLUMN_NAME FROM ZZUSQL_COLUMN WHERE USQL_CODE = @p0 ORDER BY ORDINAL", code))
            {
                AttributeMapping mapping = new AttributeMapping();
                mapping.Name = column["NAME"];
                mapping.TableName = column["TABLE_NAME"];
                mapping.ColumnName = column["COLUMN_NAME"];
                oZZQLite.AttributeMappings.Add(mapping);
            }
        }
    }

    public class ZZQLite
    {
        private readonly StreamContext _Context;
        private readonly string _Sql;
        private readonly string _Order;
        private readonly int _Restrict;
        private readonly List<string> _Where = new List<string>();
        private readonly List<object> _Values = new List<object>();

        internal ZZQLite(StreamContext context, string sql, string order, int restrict)
        {
            _Context = context;
            _Sql = sql;
            _Order = order;
            _Restrict = restrict;
        }

        public List<AttributeMapping> AttributeMappings { get; } = new List<AttributeMapping>();
        public string SQLStatement { get; private set; } = "";

        /// <summary>
        /// A lookup filter on one of the query's columns (by name, column or table.column); in
        /// mode ZZLOOKUP_ANY_COLUMN a ';' list of columns, any of which may match. An empty column
        /// or text, or a name that is not a column of the query, adds nothing.
        /// </summary>
        public void AddXWhereClause(string mode, string columns, string text)
        {
            if (string.IsNullOrEmpty(columns) || string.IsNullOrEmpty(text))
            {
                return;
            }
            List<string> any = new List<string>();
            foreach (string name in mode == "ZZLOOKUP_ANY_COLUMN" ? columns.Split(';') : new[] { columns })
            {
                AttributeMapping column = AttributeMappings.Find(m => name == m.Name || name == m.ColumnName || name == m.TableName + "." + m.ColumnName);
                if (column != null)
                {
                    _Values.Add("%" + text + "%");
                    any.Add("\"" + column.Name + "\" LIKE @p" + (_Values.Count - 1));
                }
            }
            if (any.Count > 0)
            {
                _Where.Add("(" + string.Join(" OR ", any) + ")");
            }
        }

        /// <summary>
        /// Builds SQLStatement, capped at Restrict rows (0: no cap).
        /// </summary>
        public void Make()
        {
            SQLStatement = "SELECT \"" + string.Join("\", \"", AttributeMappings.ConvertAll(m => m.Name)) + "\" FROM (" + _Sql + ")"
                + (_Where.Count > 0 ? " WHERE " + string.Join(" AND ", _Where) : "")
                + (_Order != "" ? " ORDER BY " + _Order : "")
                + (_Restrict > 0 ? " LIMIT " + _Restrict : "");
            _Context.Parameters[SQLStatement] = new List<object>(_Values);
        }
    }
}

namespace Ixlelin.Framework.Business
{
    public class XEventArgs
    {
        public string UDEF_CODE { get; set; } = "";
        public int Top { get; set; }
        public VContexts Data { get; set; } = new VContexts();
        public string Events { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string Sender { get; set; } = "";
    }

    public class BLogic
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
    }

    /// <summary>
    /// A form control. STATUS_CODE lists the view statuses in which it is editable, or is HIDDEN.
    /// </summary>
    public class AComponent
    {
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string Caption { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public bool Compulsory { get; set; }
        public int Length { get; set; }
        public int Height { get; set; }
        public int Decimal_Point { get; set; }
        public int COLSPAN { get; set; }
        public int ROWSPAN { get; set; }
        public int Index { get; set; }
        public bool NEW_LINE { get; set; }
        public bool NEW_CELL { get; set; }
        public bool LINE_REVEAL { get; set; }

        /// <summary>
        /// The HTML input type; null for caption text.
        /// </summary>
        internal virtual string InputType
        {
            get { return "text"; }
        }
    }
}

namespace Ixlelin.Framework.Util
{
    public class XConvert
    {
        public string ZZLiveBlock { get; set; } = "";
        public StreamContext Trans { get; set; }

        public string ToString(string value)
        {
            return value ?? "";
        }

        public string ToDateTimeString(DateTime value)
        {
            return value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    public static class ZZGeneral
    {
        private static string _DbName;

        public static string Base64Encoder(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The current request's value, or "".
        /// </summary>
        public static string XRequest(string name)
        {
            return HttpContext.Current == null ? "" : Value(HttpContext.Current.Request, name);
        }

        internal static string Value(HttpRequest request, string name)
        {
            return request.Form[name] ?? request.QueryString[name] ?? "";
        }

        /// <summary>
        /// The database file: appSettings DbName, relative to the application's folder. Read once.
        /// </summary>
        public static string DbName()
        {
            if (_DbName == null)
            {
                _DbName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DbName"]);
            }
            return _DbName;
        }
    }

    /// <summary>
    /// Splits "k=v|k=v"; with DecodeBase64 each piece is Base64 of k=v, the layout of PK_DATA.
    /// </summary>
    public class Spliter
    {
        private readonly string _Text;
        internal readonly VContexts Values = new VContexts();

        public Spliter(string text)
        {
            _Text = text ?? "";
        }

        public char Separator { get; set; } = '|';
        public char Separatorb { get; set; } = '=';
        public bool DecodeBase64 { get; set; }

        public string this[string name]
        {
            get { return Values[name]; }
        }

        public void Split()
        {
            foreach (string piece in _Text.Split(Separator))
            {
                string pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(piece)) : piece;
                int at = pair.IndexOf(Separatorb);
                if (at > 0)
                {
                    Values[pair.Substring(0, at)] = pair.Substring(at + 1);
                }
            }
        }
    }
}
