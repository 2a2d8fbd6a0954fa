/*
 * Builds and renders one web screen for maintaining reason records, each with a code and a
 * first-language name, using the Ixlelin framework controls. OnInit must run first. It reads the
 * request status, creates the StreamContext that every later helper shares, and loads captions. It
 * then assembles a window from a tab panel set, a lookup, an entry form and a paged browse grid;
 * the form holds the core fields, the custom CDF fields and captions that appear only with
 * permission. setValue copies control text into the entity, and getValue copies the entity back
 * into the controls and the panel set. Render builds the toolbar, passes the view status and stage
 * to the window and grid, applies any lookup filter and writes the window's HTML.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Dot.StreamObject;

/****************************************************************************************
*	ชื่อฟอร์ม	:  UID02138A
* 	ประเภทข้อมูล	:  สาเหตุข้อความ
****************************************************************************************/

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Render uses objects that OnInit assigns, such as Trans, oXForm and the replaced
    /// objWebPanels, so a new instance needs OnInit before Render.
    /// </summary>
    public class UID02138AV
    {
        private const string ZFILE_NAME = "UID02138AV";
        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// Entry form created in OnInit; it is null until then.
        /// </summary>
        private XForm oXForm;
        /// <summary>
        /// Database stream context created in OnInit from DbName and handed to every framework
        /// helper; it is null before OnInit runs.
        /// </summary>
        private StreamContext Trans;
        /// <summary>
        /// OnInit replaces this initial instance with the panels built by the tab builder, so
        /// anything written to it earlier is lost.
        /// </summary>
        private WebPanels objWebPanels = new WebPanels();
        private Ixlelin.Framework.Business.XEventArgs objXEventArgs = new Ixlelin.Framework.Business.XEventArgs();
        private Ixlelin.Framework.ZZDocsPermission _DocsPermission = new Ixlelin.Framework.ZZDocsPermission();
        /// <summary>
        /// Request status bag. It is initialised and read in OnInit, then in Render it receives the
        /// view status and stage before being handed to the window.
        /// </summary>
        private XStatus _STATUS_DATA = new XStatus();
        private WebLookup _WebLookup = new WebLookup();
        private WebOption _WebOption = new WebOption();
        private Window oWindow = new Window();
        private WebBTNS objWebBTNS = new WebBTNS();
        private WebCellsPanel _WebCellsPanel = new WebCellsPanel();
        private WebCaption objREASNTM_USECURITY_CODE1 = new WebCaption();
        private WebCaption objREASNTM_USECURITY_CODE2 = new WebCaption();
        private WebCaption objREASNTM_USECURITY_CODE3 = new WebCaption();
        private WebCaption objREASNTM_USECURITY_CODE4 = new WebCaption();
        private WebCaption objREASNTM_USECURITY_CODE5 = new WebCaption();
        private WebCaption objREASNTM_USECURITY_CODE6 = new WebCaption();
        private WebCaption objREASNTM_UZADD_DATE = new WebCaption();
        private WebCaption objREASNTM_UZADD_USER = new WebCaption();
        private WebCaption objREASNTM_UZCHG_DATE = new WebCaption();
        private WebCaption objREASNTM_UZCHG_USER = new WebCaption();
        private WebCaption objREASNTM_USECURITY_RIGHT = new WebCaption();
        private WebCaption objREASNTM_USTAGE_CODE = new WebCaption();
        /// <summary>
        /// Hidden box, added to the form in OnInit with STATUS_CODE HIDDEN.
        /// </summary>
        private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
        private WebCaption objREASNTM_XUID_CODE = new WebCaption();
        /// <summary>
        /// Custom-field controls built from the CDF definitions in OnInit; the same instances are
        /// also added to the form.
        /// </summary>
        private System.Collections.Generic.List<Ixlelin.Framework.Business.AComponent> _ZZCDFElect = new System.Collections.Generic.List<Ixlelin.Framework.Business.AComponent>();
        /// <summary>
        /// Handed to the window in Render; nothing in this class adds to it.
        /// </summary>
        public System.Collections.Generic.List<LogisticException> Exceptions = new System.Collections.Generic.List<LogisticException>();
        // Property
        private string _ATVT_CODE = "";
        /// <summary>
        /// Screen identifier used for captions, permissions, panels, grid and toolbars; OnInit
        /// assigns it the same value again.
        /// </summary>
        private string UID_CODE = "UID02138A";
        private string _DbName = "";
        private string _DATA_STATUS_CODE = "NONE";
        private string _LOGON_LANG = "";
        //Service Header         
        private string _ZZLiveBlock = "";
        private string _ZZEventOpts = "";
        private string _ZZVIEW_STATUS_CODE = "";
        private string _ZZVIEW_STAGEU_CODE = "";
        private string _ZZEventStatus = "";
        private string _ZZEventStage = "";
        private string _ZZEventArgs = "";
        private string _ZZLOGON_ID = "";
        //Service Utility
        private Ixlelin.Framework.Util.XConvert _Convert = new Ixlelin.Framework.Util.XConvert();
        private Ixlelin.Framework.ZZCaptions _Captions = new Ixlelin.Framework.ZZCaptions();
        //DATA ENTITY
        private UID02138AE _UID02138AEntity = new UID02138AE();
        private WebTextBox objREASNTM_REASN_CODE = new WebTextBox();
        private WebTextBox objREASNTM_REASN_NAME01 = new WebTextBox();

        /// <summary>
        /// Reads the form into the entity. The code normally comes from the text box. On the first
        /// request only (IsPostBack empty), a non-empty lnk_REASNTM_REASN_CODE request value
        /// replaces it. Example: a first load with lnk_REASNTM_REASN_CODE=R01 and an empty box
        /// gives REASN_CODE R01; on a postback the box text is kept even if the parameter is
        /// present.
        /// </summary>
        public void setValue()
        {
            //Get Value 
            _UID02138AEntity.REASN_CODE = _Convert.ToString(objREASNTM_REASN_CODE.Text);
            if (_STATUS_DATA["IsPostBack"] == "")
            {
                if (Ixlelin.Framework.Util.ZZGeneral.XRequest("lnk_REASNTM_REASN_CODE") != "")
                {
                    _UID02138AEntity.REASN_CODE = Ixlelin.Framework.Util.ZZGeneral.XRequest("lnk_REASNTM_REASN_CODE");
                }
            }
            // The name is always taken from its text box; no request parameter overrides it.
            _UID02138AEntity.REASN_NAME01 = _Convert.ToString(objREASNTM_REASN_NAME01.Text);
        }

        /// <summary>
        /// Writes the entity into the page. The code goes both into the XREASN_CODE cell of panel
        /// UID02138A and into its text box, followed by the name and the security and audit
        /// captions. Only the code and name pass through _Convert.ToString; the caption values are
        /// assigned directly, and USECURITY_RIGHT is turned into text with ToString.
        /// </summary>
        public void getValue()
        {
            //Set Value
            objWebPanels["UID02138A","XREASN_CODE"] = _Convert.ToString(_UID02138AEntity.REASN_CODE);
            objREASNTM_REASN_CODE.Text = _Convert.ToString(_UID02138AEntity.REASN_CODE);
            objREASNTM_REASN_NAME01.Text = _Convert.ToString(_UID02138AEntity.REASN_NAME01);
            // Authenitification
            objREASNTM_USECURITY_CODE1.Text = _UID02138AEntity.USECURITY_CODE1;
            objREASNTM_USECURITY_CODE2.Text = _UID02138AEntity.USECURITY_CODE2;
            objREASNTM_USECURITY_CODE3.Text = _UID02138AEntity.USECURITY_CODE3;
            objREASNTM_USECURITY_CODE4.Text = _UID02138AEntity.USECURITY_CODE4;
            objREASNTM_USECURITY_CODE5.Text = _UID02138AEntity.USECURITY_CODE5;
            objREASNTM_USECURITY_CODE6.Text = _UID02138AEntity.USECURITY_CODE6;
            objREASNTM_USECURITY_RIGHT.Text = _UID02138AEntity.USECURITY_RIGHT.ToString();
            objREASNTM_UZADD_DATE.Text = _UID02138AEntity.UZADD_DATE;
            objREASNTM_UZADD_USER.Text = _UID02138AEntity.UZADD_USER;
            objREASNTM_UZCHG_DATE.Text = _UID02138AEntity.UZCHG_DATE;
            objREASNTM_UZCHG_USER.Text = _UID02138AEntity.UZCHG_USER;
        }

        /// <summary>
        /// Sets up the whole screen for one request. The order matters: status first, then Trans,
        /// then captions, then the controls that use them, and the window's own OnInit last.
        /// </summary>
        public void OnInit(HttpContext objHttpContext)
        {
            this.UID_CODE = "UID02138A";
            this.DbName = Ixlelin.Framework.Util.ZZGeneral.DbName();
            // The status bag must be initialised from the HTTP context before any of its entries
            // are read below.
            _STATUS_DATA.OnInit(objHttpContext);
            _STATUS_DATA["ZZXUID_CODE"] = this.UID_CODE;
            _STATUS_DATA["ZZUSQL_CODE"] = "QID02138A";
            ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
            ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
            LOGON_LANG = _STATUS_DATA["LOGON_LANG"];
            ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
            ZZEventStage = _STATUS_DATA["ZZEventStage"];
            ZZEventArgs = _STATUS_DATA["ZZEventArgs"];
            ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
            ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];
            // Created once DbName is known and before any helper below receives it.
            Trans = new StreamContext(this.DbName);
            ZZTrace.Debug(ZFILE_NAME, "...123456..." + "---" + ZZLiveBlock);
            Ixlelin.Framework.XLiveManagement objXLiveManagement = Ixlelin.Framework.XLiveManagement.getInstance();
            objXLiveManagement.DbName = this.DbName;
            // The live block named in the request status supplies the logon id, which later drives
            // the SECURITY_CODE permission check.
            ZZLOGON_ID = objXLiveManagement[ZZLiveBlock].getValue("LOGON_ID");
            // A language from the status data wins; the live block's LOGON_LANG is used only when
            // that entry is empty.
            if (LOGON_LANG == "")
            {
                LOGON_LANG = objXLiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
            }
            _Convert.ZZLiveBlock = this.ZZLiveBlock;
            _Convert.Trans = this.Trans;
            _Captions = new Ixlelin.Framework.ZZCaptions();
            _Captions.DbName = this.DbName;
            _DocsPermission.Trans = this.Trans;
            Ixlelin.Framework.UI.dbTab dbSTab = new Ixlelin.Framework.UI.dbTab();
            dbSTab.UID_CODE = this.UID_CODE;
            dbSTab.Trans = this.Trans;
            // Create builds this screen's panel set, which replaces the default objWebPanels
            // before being added to the window.
            dbSTab.Create();
            this.objWebPanels = dbSTab.Panels;
            this.oWindow.AddPanels(this.objWebPanels);
            oWindow.Trans = this.Trans;
            oWindow.ZZLiveBlock = this.ZZLiveBlock;
            oWindow.LOGON_LANG = this.LOGON_LANG;
            //Setting
            Ixlelin.Framework.ZZSetting objSETUP = new Ixlelin.Framework.ZZSetting();
            objSETUP.Trans = Trans;

            //Load Caption
            _Captions.LoadCaption();
            //Lookup
            _WebOption.Name = "Txt_Quick_Field";
            _WebOption.STATUS_CODE = "VIEW";
            _WebOption.VIEW_STATUS_CODE = "VIEW";
            // When the ZZLOOKUP_ANY_COLUMN setting is true, an any-column choice is added ahead of
            // the two column choices, and the option's STATUS_CODE and VIEW_STAGEU_CODE are set to
            // HIDDEN.
            Boolean isLookUp = objSETUP.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");
            if (isLookUp == true)
            {
                _WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
                _WebOption.STATUS_CODE = "HIDDEN";
                _WebOption.VIEW_STAGEU_CODE = "HIDDEN";
            }
            // Option values are table-qualified column names; Render passes the chosen value to
            // the grid as its filter column.
            _WebOption.Add("REASNTM.REASN_CODE", _Captions.Caption(UID_CODE, "lbl_REASN_CODE"));
            _WebOption.Add("REASNTM.REASN_NAME01", _Captions.Caption(UID_CODE, "lbl_REASN_NAME01"));
            _WebLookup.UGET_CODE = "QDD02138A";
            _WebLookup.Trans = this.Trans;
            _WebLookup.DbName = this.DbName;
            _WebLookup.XWebOption = _WebOption;
            oWindow.AddLookUp(_WebLookup);
            //Display
            Ixlelin.Framework.XOption Options = new XOption();
            Options.UID_CODE = this.UID_CODE;
            Options.Trans = this.Trans;
            Ixlelin.Framework.XDepend Depend = new XDepend();
            Depend.UID_CODE = this.UID_CODE;
            Depend.Trans = this.Trans;
            Ixlelin.Framework.ZZCDF objCDF = new Ixlelin.Framework.ZZCDF();
            objCDF.UID_CODE = this.UID_CODE;
            objCDF.Trans = this.Trans;
            oXForm = new XForm();
            oXForm.UID_CODE = this.UID_CODE;
            oXForm.DbName = this.DbName;
            //Add Core Data
            objREASNTM_REASN_CODE.Name = "Txt_REASNTM_REASN_CODE";
            objREASNTM_REASN_CODE.OnBlurEvents = "";
            objREASNTM_REASN_CODE.Length = 8;
            objREASNTM_REASN_CODE.Height = 0;
            objREASNTM_REASN_CODE.Decimal_Point = 0;
            objREASNTM_REASN_CODE.STATUS_CODE = "ADDNEW";
            objREASNTM_REASN_CODE.Compulsory = true;
            objREASNTM_REASN_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_REASN_CODE");
            objREASNTM_REASN_CODE.COLSPAN = 1;
            objREASNTM_REASN_CODE.ROWSPAN = 1;
            objREASNTM_REASN_CODE.Index = 102000;
            objREASNTM_REASN_CODE.NEW_LINE = true;
            objREASNTM_REASN_CODE.NEW_CELL = true;
            objREASNTM_REASN_CODE.LINE_REVEAL = false;
            oXForm.AddObject(objREASNTM_REASN_CODE);
            objREASNTM_REASN_NAME01.Name = "Txt_REASNTM_REASN_NAME01";
            objREASNTM_REASN_NAME01.OnBlurEvents = "";
            objREASNTM_REASN_NAME01.Length = 40;
            objREASNTM_REASN_NAME01.Height = 0;
            objREASNTM_REASN_NAME01.Decimal_Point = 0;
            objREASNTM_REASN_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
            objREASNTM_REASN_NAME01.Compulsory = true;
            objREASNTM_REASN_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_REASN_NAME01");
            objREASNTM_REASN_NAME01.COLSPAN = 1;
            objREASNTM_REASN_NAME01.ROWSPAN = 1;
            objREASNTM_REASN_NAME01.Index = 103000;
            objREASNTM_REASN_NAME01.NEW_LINE = true;
            objREASNTM_REASN_NAME01.NEW_CELL = true;
            objREASNTM_REASN_NAME01.LINE_REVEAL = false;
            oXForm.AddObject(objREASNTM_REASN_NAME01);
            //Add CDF Column 
            objCDF.Process();
            foreach (VContexts item in objCDF.ZZCDFS)
            {
                Ixlelin.Framework.Business.AComponent c;
                // Date, check box and float custom fields are chosen by CDF_TP_CODE, and any
                // other value falls back to a text box.
                if (item.getValue("CDF_TP_CODE") == "D")
                {
                    c = new WebDateBox();
                }
                else if (item.getValue("CDF_TP_CODE") == "L")
                {
                    c = new WebCheckBox();
                }
                else if (item.getValue("CDF_TP_CODE") == "N")
                {
                    c = new WebFloatBox();
                }
                else
                {
                    c = new WebTextBox();
                }
                // Controls are named Txt_CDF_ plus the CDF code; for example, CDF_CODE C01 gives
                // Txt_CDF_C01.
                c.Name = "Txt_CDF_" + item.getValue("CDF_CODE");
                c.Length = item.getInteger("CDF_LENGTH");
                c.Height = 1;
                c.Decimal_Point = item.getInteger("DECIMAL_POINT");
                c.STATUS_CODE = item.getValue("STATUS_CODE");
                // A nullable column gives a control that is not compulsory, and a non-nullable
                // column gives a compulsory one.
                c.Compulsory = !(item.getBoolean("COLUMN_NULLABLE"));
                // The caption comes from the caption table when LABEL_ID is set; otherwise the
                // definition's CDF_NAME01 text is shown as it is.
                if (item.getValue("LABEL_ID") != "")
                {
                    c.Caption = _Captions.Caption(UID_CODE, item.getValue("LABEL_ID"));
                }
                else
                {
                    c.Caption = item.getValue("CDF_NAME01");
                }
                c.COLSPAN = 1;
                c.ROWSPAN = 1;
                // Position comes from the definition's ORDINAL rather than the fixed indexes the
                // core fields use.
                c.Index = item.getInteger("ORDINAL");
                c.NEW_LINE = true;
                c.NEW_CELL = true;
                c.LINE_REVEAL = false;
                // Add Column 
                _ZZCDFElect.Add(c);
                oXForm.AddObject(c);
            }
            //Add Authorizing Object.
            if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE"))
            {
                // These captions are attached only when the logon id passes the SECURITY_CODE
                // access check. NEW_LINE is set true on CODE1, CODE3, CODE5, the rights caption
                // and both date captions, is left unset on their partners, and is set false on the
                // stage caption.
                objREASNTM_USECURITY_CODE1.NEW_LINE = true;
                objREASNTM_USECURITY_CODE1.Name = "Txt_REASNTM_USECURITY_CODE1";
                objREASNTM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
                oXForm.AuthObject(objREASNTM_USECURITY_CODE1);
                objREASNTM_USECURITY_CODE2.Name = "Txt_REASNTM_USECURITY_CODE2";
                objREASNTM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
                oXForm.AuthObject(objREASNTM_USECURITY_CODE2);
                objREASNTM_USECURITY_CODE3.NEW_LINE = true;
                objREASNTM_USECURITY_CODE3.Name = "Txt_REASNTM_USECURITY_CODE3";
                objREASNTM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
                oXForm.AuthObject(objREASNTM_USECURITY_CODE3);
                objREASNTM_USECURITY_CODE4.Name = "Txt_REASNTM_USECURITY_CODE4";
                objREASNTM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
                oXForm.AuthObject(objREASNTM_USECURITY_CODE4);
                objREASNTM_USECURITY_CODE5.NEW_LINE = true;
                objREASNTM_USECURITY_CODE5.Name = "Txt_REASNTM_USECURITY_CODE5";
                objREASNTM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
                oXForm.AuthObject(objREASNTM_USECURITY_CODE5);
                objREASNTM_USECURITY_CODE6.Name = "Txt_REASNTM_USECURITY_CODE6";
                objREASNTM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
                oXForm.AuthObject(objREASNTM_USECURITY_CODE6);
                objREASNTM_USECURITY_RIGHT.NEW_LINE = true;
                objREASNTM_USECURITY_RIGHT.Name = "Txt_REASNTM_USECURITY_RIGHT";
                objREASNTM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
                oXForm.AuthObject(objREASNTM_USECURITY_RIGHT);
                objREASNTM_USTAGE_CODE.NEW_LINE = false;
                objREASNTM_USTAGE_CODE.Name = "Txt_REASNTM_USTAGE_CODE";
                objREASNTM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
                oXForm.AuthObject(objREASNTM_USTAGE_CODE);
                objREASNTM_UZADD_DATE.NEW_LINE = true;
                objREASNTM_UZADD_DATE.Name = "Txt_REASNTM_UZADD_DATE";
                objREASNTM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
                oXForm.AuthObject(objREASNTM_UZADD_DATE);
                objREASNTM_UZADD_USER.Name = "Txt_REASNTM_UZADD_USER";
                objREASNTM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
                oXForm.AuthObject(objREASNTM_UZADD_USER);
                objREASNTM_UZCHG_DATE.NEW_LINE = true;
                objREASNTM_UZCHG_DATE.Name = "Txt_REASNTM_UZCHG_DATE";
                objREASNTM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
                oXForm.AuthObject(objREASNTM_UZCHG_DATE);
                objREASNTM_UZCHG_USER.Name = "Txt_REASNTM_UZCHG_USER";
                objREASNTM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
                oXForm.AuthObject(objREASNTM_UZCHG_USER);
            }
            //Contorl UXDIR_CODE 
            objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
            objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
            objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
            objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
            objDATA_VFS_UXDIR_CODE.Index = 102002;
            objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
            oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
            //XUID_CODE
            objREASNTM_XUID_CODE.NEW_LINE = true;
            // This caption is attached outside the permission check, so every user gets it, with
            // the fixed text UID02138A.
            objREASNTM_XUID_CODE.Name = "Txt_REASNTM_XUID_CODE";
            objREASNTM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
            objREASNTM_XUID_CODE.Text = "UID02138A";
            oXForm.AuthObject(objREASNTM_XUID_CODE);
            // Dependencies are processed and attached to the form before the form is handed to the
            // window.
            Depend.Process();
            oXForm.AddXDepend(Depend.Depends);
            oWindow.AddWebForm(oXForm);
            //Browse 
            _WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
            _WebCellsPanel.Name = "Wxf";
            _WebCellsPanel.UID_CODE = UID_CODE;
            _WebCellsPanel.USQL_CODE = "QID02138A";
            _WebCellsPanel.STATUS_CODE = "VIEW";
            _WebCellsPanel.IsRender = true;
            _WebCellsPanel.DbName = this.DbName;
            _WebCellsPanel.PageSize = 15;
            _WebCellsPanel.OnInit(objHttpContext);
            _WebCellsPanel.WxfLook_Up = true;
            // USQL_CODE was just set to a non-empty constant, so this check passes and the grid is
            // added.
            if (_WebCellsPanel.USQL_CODE != "")
            {
                oWindow.AddWxfPanel(_WebCellsPanel);
            }
            //Render Win 
            oWindow.DbName = this.DbName;
            // The window is initialised last, after the panels, lookup, form and grid have all
            // been attached to it.
            oWindow.OnInit(objHttpContext);
        }
        /// <param name="objTextWriter">The buffer of Render data.</param>
        public void Render(HtmlTextWriter objTextWriter)
        {
            // The grid's current view status and the request's view stage are written into this
            // screen's panel before the toolbar is built.
            objWebPanels.setValue(this.UID_CODE, "view_status", _WebCellsPanel.VIEW_STATUS);
            objWebPanels[this.UID_CODE, "stage"] = ZZVIEW_STAGEU_CODE;
            Ixlelin.Framework.UI.dbToolbar dbToolbar = new Ixlelin.Framework.UI.dbToolbar();
            dbToolbar.BTNS_CODE = "BASIC;";
            dbToolbar.UID_CODE = this.UID_CODE;
            dbToolbar.Trans = this.Trans;
            // Toolbar buttons depend on the entity's DATA_STATUS_CODE, so the entity should be
            // loaded before Render.
            dbToolbar.DATA_STATUS_CODE = _UID02138AEntity.DATA_STATUS_CODE;
            dbToolbar.Process();
            objWebBTNS = dbToolbar.XWebBTNS;
            //Group Compenent: FUNS
            Ixlelin.Framework.ZZBTNS dbFuns = new Ixlelin.Framework.ZZBTNS();
            dbFuns.BTNS_CODE = "UID02138A_FUNS;Basic_VFS";
            dbFuns.UID_CODE = this.UID_CODE;
            dbFuns.BTN_CLASS_CODE = "FUNS";
            dbFuns.Trans = this.Trans;
            dbFuns.DATA_STATUS_CODE = _UID02138AEntity.DATA_STATUS_CODE;
            dbFuns.Process();
            if (dbFuns.BTNS != null)
            {
            }
            //PRINT
            Ixlelin.Framework.ZZBTNS dbPrint = new Ixlelin.Framework.ZZBTNS();
            dbPrint.BTNS_CODE = "ADVANCE;UID02138A";
            dbPrint.UID_CODE = this.UID_CODE;
            dbPrint.BTN_CLASS_CODE = "PRINT";
            // Unlike the function group, the print group also receives the current view stage.
            dbPrint.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            dbPrint.Trans = this.Trans;
            dbPrint.DATA_STATUS_CODE = _UID02138AEntity.DATA_STATUS_CODE;
            dbPrint.Process();
            if (dbPrint.BTNS != null)
            {
            }
            
            oWindow.AddToolBar(objWebBTNS);
            //Value Stage
            objREASNTM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
            _STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
            _STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
            oWindow.VIEW_STATUS_CODE = this.ZZVIEW_STATUS_CODE;
            oWindow.VIEW_STAGEU_CODE = this.ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.Trans = this.Trans;
            _WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            _WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.ZZEventArgs = ZZEventArgs;
            // The grid pointer is the entity's PK_DATA, which links the browse list to the record
            // being edited.
            _WebCellsPanel.Pointer_Value = _UID02138AEntity.PK_DATA;
            if (_WebCellsPanel.USQL_CODE != "")
            {
                // A filter is added only when both the option text and the lookup text are
                // non-empty. Option text containing a semicolon is passed on as an any-column
                // list. Text equal to ZZLOOKUP_ANY_COLUMN is expanded to
                // ;REASNTM.REASN_CODE;REASNTM.REASN_NAME01. A single column such as
                // REASNTM.REASN_CODE gets an empty first argument.
                if (_WebOption.Text != "" && _WebLookup.Text != "")
                {
                    string SQLColumn = "";
                    SQLColumn += ";REASNTM.REASN_CODE";
                    SQLColumn += ";REASNTM.REASN_NAME01";
                    ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + this._WebOption.Text);
                    if (this._WebOption.Text.IndexOf(";") >= 0)
                    {
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
                    }
                    else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
                    {
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", SQLColumn, _WebLookup.Text);
                    }
                    else
                    {
                        _WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
                    }
                }
            }

            // The grid is processed only after any filter clause has been added.
            _WebCellsPanel.Process();
            oWindow.WindowsStatus = _STATUS_DATA;
            oWindow.UID_CODE = "UID02138A";
            oWindow.Template = "";
            oWindow.Trans = this.Trans;
            oWindow.Exceptions = this.Exceptions;
            // Writing the HTML is the final step, once the window holds the status bag, the
            // identifier, the transaction and the exceptions list.
            oWindow.Render(objTextWriter);
        }
        // Attribute Maintain...........X
        public UID02138AE Entity
        {
            get { return _UID02138AEntity; }
            set { _UID02138AEntity = value; }
        }
        /// <summary>
        /// Search text. Together with ZZWebOption, it decides whether and how Render filters the
        /// grid.
        /// </summary>
        public string ZZLookup
        {
            get { return _WebLookup.Text; }
            set { _WebLookup.Text = value; }
        }
        /// <summary>
        /// Chosen lookup column, or ZZLOOKUP_ANY_COLUMN, or a semicolon-separated list; read by
        /// Render's filter logic.
        /// </summary>
        public string ZZWebOption
        {
            get { return _WebOption.Text; }
            set { _WebOption.Text = value; }
        }
        /// <summary>
        /// OnInit replaces this with the tab builder's panels, so a value set before OnInit does
        /// not survive it.
        /// </summary>
        public WebPanels ZZPanels
        {
            get { return objWebPanels; }
            set { objWebPanels = value; }
        }
        /// <summary>
        /// OnInit overwrites this with ZZGeneral.DbName() before creating Trans.
        /// </summary>
        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }
        /// <summary>
        /// Set from the status bag in OnInit; names the live block that supplies the logon id and
        /// the fallback language.
        /// </summary>
        public string ZZLiveBlock
        {
            get { return _ZZLiveBlock; }
            set { _ZZLiveBlock = value; }
        }
        /// <summary>
        /// Filled from the live block in OnInit and used for the SECURITY_CODE access check.
        /// </summary>
        public string ZZLOGON_ID
        {
            get { return _ZZLOGON_ID; }
            set { _ZZLOGON_ID = value; }
        }
        public string ZZEventOpts
        {
            get { return _ZZEventOpts; }
            set { _ZZEventOpts = value; }
        }
        /// <summary>
        /// Read from the status bag in OnInit, then written back and passed to the window and grid
        /// in Render.
        /// </summary>
        public string ZZVIEW_STATUS_CODE
        {
            get { return _ZZVIEW_STATUS_CODE; }
            set { _ZZVIEW_STATUS_CODE = value; }
        }
        /// <summary>
        /// Read in OnInit; Render shows it in the stage caption and passes it to the panels, print
        /// buttons, window and grid.
        /// </summary>
        public string ZZVIEW_STAGEU_CODE
        {
            get { return _ZZVIEW_STAGEU_CODE; }
            set { _ZZVIEW_STAGEU_CODE = value; }
        }
        public string ZZEventStatus
        {
            get { return _ZZEventStatus; }
            set { _ZZEventStatus = value; }
        }
        public string ZZEventStage
        {
            get { return _ZZEventStage; }
            set { _ZZEventStage = value; }
        }
        public string ZZEventArgs
        {
            get { return _ZZEventArgs; }
            set { _ZZEventArgs = value; }
        }
        public string LOGON_LANG
        {
            get { return _LOGON_LANG; }
            set { _LOGON_LANG = value; }
        }
        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }
        /// <summary>
        /// Starts as NONE. The toolbar and button groups in Render take the entity's
        /// DATA_STATUS_CODE, not this property.
        /// </summary>
        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }
    }
}
