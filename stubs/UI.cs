// Stand-in for the maker's UI framework (Ixlelin.Framework.UI), which cannot be had: the start (an
// IHttpHandler), the event dispatch and a plain HTML renderer; only the members the screen calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// The start: serves /&lt;UID&gt;.aspx by creating Ixlelin.UserPanel.&lt;UID&gt;UI and calling
    /// OnInit, Process and Render.
    /// </summary>
    public class ScreenHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string uid = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath);
            Type type = Type.GetType("Ixlelin.UserPanel." + uid + "UI, Ixlelin.UserPanel");
            if (type == null || !typeof(BaseAction).IsAssignableFrom(type))
            {
                context.Response.StatusCode = 404;
                return;
            }
            BaseAction action = (BaseAction)Activator.CreateInstance(type);
            action.OnInit(context);
            action.Process();
            context.Response.ContentType = "text/html";
            HtmlTextWriter writer = new HtmlTextWriter(context.Response.Output);
            action.Render(writer);
            writer.Flush();
        }
    }

    public abstract class BaseAction
    {
        public StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string ZZVIEW_STATUS_CODE { get; set; } = "";

        public abstract void OnInit(HttpContext objHttpContext);
        public abstract void Render(HtmlTextWriter objTextWriter);
        public abstract void OnRetrieve(string cDefined_Code);
        public abstract void OnDefault();
        public abstract void OnAddNew();
        public abstract void OnUpdate();
        public abstract void OnDelete();
        public abstract void OnUserDef(string cAction_Code, string cDefined_Code);

        /// <summary>
        /// Dispatches the posted event ZZEventArgs: "" or "RETRIEVE;code", DEFAULT, SAVE (AddNew
        /// in view status ADDNEW, Update in UPDATE), DELETE, "USERDEF;action;code".
        /// </summary>
        public virtual void Process()
        {
            string[] args = (ZZEventArgs + ";;").Split(';');
            switch (args[0])
            {
                case "":
                case "RETRIEVE":
                    OnRetrieve(args[1]);
                    break;
                case "DEFAULT":
                    OnDefault();
                    break;
                case "SAVE":
                    if (ZZVIEW_STATUS_CODE == "ADDNEW")
                    {
                        OnAddNew();
                    }
                    else if (ZZVIEW_STATUS_CODE == "UPDATE")
                    {
                        OnUpdate();
                    }
                    break;
                case "DELETE":
                    OnDelete();
                    break;
                case "USERDEF":
                    OnUserDef(args[1], args[2]);
                    break;
            }
        }
    }

    /// <summary>
    /// The posted state of the window; a missing value reads "".
    /// </summary>
    public class XStatus
    {
        private static readonly string[] _Posted = { "ZZLiveBlock", "LOGON_LANG", "ZZEventArgs", "ZZEventOpts", "ZZEventStatus", "ZZEventStage", "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE", "IsPostBack" };
        internal readonly VContexts Values = new VContexts();

        public string this[string name]
        {
            get { return Values[name]; }
            set { Values[name] = value; }
        }

        public void OnInit(HttpContext context)
        {
            foreach (string name in _Posted)
            {
                Values[name] = ZZGeneral.Value(context.Request, name);
            }
        }
    }

    /// <summary>
    /// Per screen key/value state that travels with the page.
    /// </summary>
    public class WebPanels
    {
        internal VContexts Values = new VContexts();

        public string this[string uid, string key]
        {
            get { return Values[uid + "." + key]; }
            set { Values[uid + "." + key] = value; }
        }

        public VContexts getVContexts(string uid, string key)
        {
            return VContexts.Decode(this[uid, key]);
        }

        public void setValue(string uid, string key, VContexts value)
        {
            this[uid, key] = value.Encode();
        }
    }

    public class dbTab
    {
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public WebPanels Panels { get; private set; }

        public void Create()
        {
            Panels = new WebPanels();
        }
    }

    public class dbToolbar
    {
        public string BTNS_CODE { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string DATA_STATUS_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public WebBTNS XWebBTNS { get; private set; }

        public void Process()
        {
            ZZBTNS buttons = new ZZBTNS();
            buttons.BTNS_CODE = BTNS_CODE;
            buttons.UID_CODE = UID_CODE;
            buttons.DATA_STATUS_CODE = DATA_STATUS_CODE;
            buttons.Trans = Trans;
            buttons.Process();
            XWebBTNS = new WebBTNS();
            XWebBTNS.Buttons = buttons.BTNS;
        }
    }

    public class WebBTNS
    {
        internal List<VContexts> Buttons = new List<VContexts>();
    }

    public class WebTextBox : AComponent
    {
        public string OnBlurEvents { get; set; } = "";
    }

    public class WebDateBox : AComponent
    {
        internal override string InputType
        {
            get { return "date"; }
        }
    }

    public class WebCheckBox : AComponent
    {
        internal override string InputType
        {
            get { return "checkbox"; }
        }
    }

    public class WebFloatBox : AComponent
    {
        internal override string InputType
        {
            get { return "number"; }
        }
    }

    public class WebHideBox : AComponent
    {
        internal override string InputType
        {
            get { return "hidden"; }
        }
    }

    public class WebCaption : AComponent
    {
        internal override string InputType
        {
            get { return null; }
        }
    }

    public class WebOption
    {
        internal readonly List<string[]> Options = new List<string[]>();

        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";

        public void Add(string value, string caption)
        {
            Options.Add(new[] { value, caption });
        }
    }

    public class WebLookup
    {
        public string UGET_CODE { get; set; } = "";
        public string DbName { get; set; } = "";
        public string Text { get; set; } = "";
        public StreamContext Trans { get; set; }
        public WebOption XWebOption { get; set; } = new WebOption();
    }

    public class XForm
    {
        internal readonly List<AComponent> Objects = new List<AComponent>();
        internal readonly List<AComponent> AuthObjects = new List<AComponent>();

        public string UID_CODE { get; set; } = "";
        public string DbName { get; set; } = "";

        public void AddObject(AComponent component)
        {
            Objects.Add(component);
        }

        /// <summary>
        /// A security or audit caption.
        /// </summary>
        public void AuthObject(AComponent component)
        {
            AuthObjects.Add(component);
        }

        public void AddXDepend(List<VContexts> depends)
        {
        }
    }

    /// <summary>
    /// The browse list: query USQL_CODE with the lookup filters added, PageSize rows a page.
    /// VIEW_STATUS carries the page.
    /// </summary>
    public class WebCellsPanel
    {
        private readonly List<string[]> _Clauses = new List<string[]>();
        private readonly Wxf _Wxf = new Wxf();

        public string ZZMUKI_EDITION { get; set; } = "";
        public string Name { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string USQL_CODE { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string DbName { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string Pointer_Value { get; set; } = "";
        public bool IsRender { get; set; }
        public bool WxfLook_Up { get; set; }
        public int PageSize { get; set; }
        public StreamContext Trans { get; set; }
        public VContexts VIEW_STATUS { get; set; } = new VContexts();

        public void OnInit(HttpContext context)
        {
            VIEW_STATUS["PAGE"] = ZZGeneral.Value(context.Request, Name + "_PAGE");
        }

        public void AddXWhereClause(string mode, string columns, string text)
        {
            _Clauses.Add(new[] { mode, columns, text });
        }

        public void Process()
        {
            ZZSQLStatement statement = new ZZSQLStatement();
            statement.Trans = Trans;
            statement.UID_CODE = UID_CODE;
            statement.Process(USQL_CODE);
            ZZQLite lite = statement.oZZQLite;
            foreach (string[] clause in _Clauses)
            {
                lite.AddXWhereClause(clause[0], clause[1], clause[2]);
            }
            lite.Make();
            QueryRows rows = new QueryRows(Trans);
            rows.CommandText = lite.SQLStatement;
            rows.Open();
            ZZCOLUMN column = new ZZCOLUMN();
            column.Trans = Trans;
            _Wxf.XDeclareStart();
            lite.AttributeMappings.ForEach(_Wxf.XDeclare);
            _Wxf.XDeclareFinal();
            for (; !rows.EOF; rows.MoveNext())
            {
                List<string> keys = new List<string>();
                _Wxf.AddNew();
                for (int i = 0; i < lite.AttributeMappings.Count; i++)
                {
                    AttributeMapping mapping = lite.AttributeMappings[i];
                    _Wxf[mapping.Name] = rows[i];
                    column.getDefault(mapping.TableName, mapping.ColumnName);
                    if (column.PK_COLUMN_BIT)
                    {
                        keys.Add(ZZGeneral.Base64Encoder(mapping.ColumnName + "=" + rows[i]));
                    }
                }
                _Wxf.PK_DATA = string.Join("|", keys);
                _Wxf.Update();
            }
            rows.Close();
        }

        internal void Render(StringBuilder html)
        {
            int count = _Wxf.Rows.Count;
            int pages = Math.Max(1, (count + PageSize - 1) / PageSize);
            int page = Math.Min(Math.Max(VIEW_STATUS.getInteger("PAGE"), 1), pages);
            html.Append(Window.Hidden(Name + "_PAGE", page.ToString(CultureInfo.InvariantCulture)));
            html.Append("<table class=\"browse\">\n<tr><th></th>");
            foreach (AttributeMapping mapping in _Wxf.Columns)
            {
                html.Append("<th>").Append(HttpUtility.HtmlEncode(mapping.Name)).Append("</th>");
            }
            html.Append("</tr>\n");
            foreach (Dictionary<string, object> row in _Wxf.Rows.GetRange((page - 1) * PageSize, Math.Min(PageSize, count - (page - 1) * PageSize)))
            {
                bool current = Convert.ToString(row["PK_DATA"]) == Pointer_Value;
                html.Append(current ? "<tr class=\"current\"><td>" : "<tr><td>");
                html.Append(Window.Button(current ? "&gt;" : "Pick", Window.Post("RETRIEVE;PICKUP", "VIEW", Convert.ToString(row["PK_DATA"])), true)).Append("</td>");
                foreach (AttributeMapping mapping in _Wxf.Columns)
                {
                    html.Append("<td>").Append(HttpUtility.HtmlEncode(Convert.ToString(row[mapping.Name], CultureInfo.InvariantCulture))).Append("</td>");
                }
                html.Append("</tr>\n");
            }
            html.Append("</table>\n<div class=\"paging\">");
            for (int i = 1; i <= pages; i++)
            {
                string script = "this.form." + Name + "_PAGE.value='" + i + "';" + Window.Post("", VIEW_STATUS_CODE, "");
                html.Append(Window.Button(i.ToString(CultureInfo.InvariantCulture), script, i != page));
            }
            html.Append("</div>\n");
        }
    }

    /// <summary>
    /// One plain HTML page with one form; each button posts its event (ZZEventArgs), the view
    /// status that follows (ZZEventStatus) and its options (ZZEventOpts).
    /// </summary>
    public class Window
    {
        private WebPanels _Panels = new WebPanels();
        private WebLookup _Lookup = new WebLookup();
        private XForm _Form = new XForm();
        private WebCellsPanel _Cells;
        private WebBTNS _Buttons = new WebBTNS();

        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string LOGON_LANG { get; set; } = "";
        public string DbName { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string Template { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public XStatus WindowsStatus { get; set; } = new XStatus();
        public List<LogisticException> Exceptions { get; set; } = new List<LogisticException>();

        public void AddPanels(WebPanels panels)
        {
            _Panels = panels;
        }

        public void AddLookUp(WebLookup lookup)
        {
            _Lookup = lookup;
        }

        public void AddWebForm(XForm form)
        {
            _Form = form;
        }

        public void AddWxfPanel(WebCellsPanel cells)
        {
            _Cells = cells;
        }

        public void AddToolBar(WebBTNS buttons)
        {
            _Buttons = buttons;
        }

        /// <summary>
        /// Loads the posted values into the form controls, the lookup, its option and the panels.
        /// </summary>
        public void OnInit(HttpContext context)
        {
            foreach (AComponent component in _Form.Objects)
            {
                component.Text = ZZGeneral.Value(context.Request, component.Name);
            }
            _Lookup.Text = ZZGeneral.Value(context.Request, "Txt_Quick_Search");
            _Lookup.XWebOption.Text = ZZGeneral.Value(context.Request, _Lookup.XWebOption.Name);
            _Panels.Values = VContexts.Decode(ZZGeneral.Value(context.Request, "ZZPanels"));
        }

        public void Render(HtmlTextWriter writer)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>").Append(UID_CODE).Append("</title></head>\n<body><form method=\"post\" action=\"").Append(UID_CODE).Append(".aspx\">\n");
            WindowsStatus["IsPostBack"] = "1";
            foreach (string name in new[] { "ZZEventArgs", "ZZEventOpts", "ZZEventStatus", "ZZEventStage" })
            {
                WindowsStatus[name] = "";
            }
            foreach (KeyValuePair<string, string> item in WindowsStatus.Values.Items)
            {
                html.Append(Hidden(item.Key, item.Value));
            }
            html.Append(Hidden("ZZPanels", _Panels.Values.Encode()));
            html.Append("<div class=\"toolbar\">");
            foreach (VContexts button in _Buttons.Buttons)
            {
                html.Append(Button(HttpUtility.HtmlEncode(button["CAPTION"]), Post(button["EVENT_ARGS"], button["EVENT_STATUS"], ""), button["ENABLED"] == "1"));
            }
            html.Append("</div>\n<div class=\"lookup\"><input type=\"text\" name=\"Txt_Quick_Search\" value=\"").Append(HttpUtility.HtmlAttributeEncode(_Lookup.Text)).Append("\">");
            WebOption option = _Lookup.XWebOption;
            // With nothing chosen the first option is posted, as an HTML select does.
            string chosen = option.Text == "" && option.Options.Count > 0 ? option.Options[0][0] : option.Text;
            if (option.STATUS_CODE == "HIDDEN")
            {
                html.Append(Hidden(option.Name, chosen));
            }
            else
            {
                html.Append("<select name=\"").Append(HttpUtility.HtmlAttributeEncode(option.Name)).Append("\">");
                foreach (string[] item in option.Options)
                {
                    html.Append("<option value=\"").Append(HttpUtility.HtmlAttributeEncode(item[0])).Append(item[0] == chosen ? "\" selected>" : "\">").Append(HttpUtility.HtmlEncode(item[1])).Append("</option>");
                }
                html.Append("</select>");
            }
            html.Append(Button("Find", Post("RETRIEVE;LOOKUP", "VIEW", ""), true)).Append("</div>\n<table class=\"form\">\n");
            List<AComponent> objects = new List<AComponent>(_Form.Objects);
            objects.Sort((a, b) => a.Index.CompareTo(b.Index));
            foreach (AComponent component in objects.FindAll(c => c.STATUS_CODE != "HIDDEN"))
            {
                html.Append("<tr><td>").Append(HttpUtility.HtmlEncode(component.Caption)).Append(component.Compulsory ? " *" : "").Append("</td><td>").Append(Control(component)).Append("</td></tr>\n");
            }
            foreach (AComponent component in _Form.AuthObjects)
            {
                html.Append("<tr><td>").Append(HttpUtility.HtmlEncode(component.Caption)).Append("</td><td><span id=\"").Append(HttpUtility.HtmlAttributeEncode(component.Name)).Append("\">").Append(HttpUtility.HtmlEncode(component.Text)).Append("</span></td></tr>\n");
            }
            html.Append("</table>\n");
            foreach (AComponent component in objects.FindAll(c => c.STATUS_CODE == "HIDDEN"))
            {
                html.Append(Hidden(component.Name, component.Text));
            }
            if (_Cells != null)
            {
                _Cells.Render(html);
            }
            html.Append("<ul class=\"exceptions\">");
            foreach (LogisticException exception in Exceptions)
            {
                html.Append("<li>").Append(HttpUtility.HtmlEncode(exception.Name + ": " + exception.Logistic + " " + exception.Refx)).Append("</li>");
            }
            html.Append("</ul>\n</form>\n<script>function ZZPost(a, s, o) { var f = document.forms[0]; f.ZZEventArgs.value = a; f.ZZEventStatus.value = s; f.ZZEventOpts.value = o; return true; }</script>\n</body></html>\n");
            writer.Write(html.ToString());
            Trans.Close();
        }

        // An input of the control's type; editable when its STATUS_CODE lists the view status,
        // read-only otherwise, and a read-only value still posts.
        private string Control(AComponent component)
        {
            bool editable = Array.IndexOf(component.STATUS_CODE.Split(','), VIEW_STATUS_CODE) >= 0;
            string name = " name=\"" + HttpUtility.HtmlAttributeEncode(component.Name) + "\"";
            if (component.InputType == "checkbox")
            {
                return "<input type=\"checkbox\" value=\"1\"" + (VContexts.IsTrue(component.Text) ? " checked" : "")
                    + (editable ? name + ">" : " disabled>" + Hidden(component.Name, component.Text));
            }
            string step = component.InputType == "number" ? " step=\"" + Math.Pow(10, -component.Decimal_Point).ToString(CultureInfo.InvariantCulture) + "\"" : "";
            string length = component.Length > 0 ? " maxlength=\"" + component.Length + "\"" : "";
            return "<input type=\"" + component.InputType + "\"" + name + " value=\"" + HttpUtility.HtmlAttributeEncode(component.Text) + "\"" + length + step + (editable ? "" : " readonly") + ">";
        }

        internal static string Hidden(string name, string value)
        {
            return "<input type=\"hidden\" name=\"" + HttpUtility.HtmlAttributeEncode(name) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value) + "\">\n";
        }

        internal static string Post(string args, string status, string opts)
        {
            return "return ZZPost('" + args + "','" + status + "','" + opts + "')";
        }

        internal static string Button(string caption, string script, bool enabled)
        {
            return "<button type=\"submit\" onclick=\"" + HttpUtility.HtmlAttributeEncode(script) + "\"" + (enabled ? ">" : " disabled>") + caption + "</button>";
        }
    }
}
