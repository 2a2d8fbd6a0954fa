/*
 * Handles the requests of the UID02138A screen, passing data between a view object (_UID02138AV)
 * and a model object (_UID02138AM). OnInit loads the view from the HttpContext and copies the
 * database name, event arguments and status into the base action and the model. Process then opens
 * one writable StreamContext, shares it with the model and runs base.Process. Each handler calls
 * one model operation and commits only if the returned entity has no exceptions. Only then does it
 * copy the entity and the event status and stage into the view. Render pulls the values back out
 * of the view and writes the page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
    public class UID02138AUI : BaseAction
    {
        private UID02138AV _UID02138AV = new UID02138AV();
        private UID02138AM _UID02138AM = new UID02138AM();
        private XEventArgs _XEventArgs = new XEventArgs();
        private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
        private WebLookup objWebLookup = new WebLookup();
        private WebOption objWebOption = new WebOption();
        private ZZCaptions _Captions = new ZZCaptions();

        /// <summary>
        /// Tag passed to every ZZTrace call so log lines can be traced to this class.
        /// </summary>
        private const string ZFILE_NAME = "UID02138AC";
        private const string IXLELIN_EDITION = "MIN";

        public UID02138AUI()
        {

        }

        /// <summary>
        /// Builds the event arguments from cDefined_Code, adjusts the view's current entity, and
        /// asks the model to retrieve. The view keeps its previous entity unless the result comes
        /// back "Verified".
        /// </summary>
        public override void OnRetrieve(String cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;

            // This is the view's own entity object. The PICKUP and ACTIVETAB branches change its
            // REASN_CODE in place before it is handed to Retrieves.
            UID02138AE Entity = _UID02138AV.Entity;

            if (cDefined_Code == "LOOKUP")
            {
                // An empty ZZWebOption means the lookup searches REASN_CODE. The empty option is
                // still saved to the panel's "column" slot.
                if (_UID02138AV.ZZWebOption != "")
                {
                    if (_UID02138AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
                    {
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02138AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02138AV.ZZWebOption;

                        // Saves the lookup text and column under the "UID02138A" panel so a later
                        // ACTIVETAB request can restore them.
                        _UID02138AV.ZZPanels["UID02138A", "lookup"] = _UID02138AV.ZZLookup;
                        _UID02138AV.ZZPanels["UID02138A", "column"] = _UID02138AV.ZZWebOption;
                    }
                    else
                    {
                        // The any-column mode sends a semicolon-prefixed column list,
                        // ";REASNTM.REASN_CODE;REASNTM.REASN_NAME01". It stores the marker rather
                        // than the list, so ACTIVETAB restores the mode itself.
                        String cColumnName = "";
                        cColumnName += ";REASNTM.REASN_CODE";
                        cColumnName += ";REASNTM.REASN_NAME01";

                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02138AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = cColumnName;
                        _UID02138AV.ZZPanels["UID02138A", "lookup"] = _UID02138AV.ZZLookup;
                        _UID02138AV.ZZPanels["UID02138A", "column"] = "ZZLOOKUP_ANY_COLUMN";
                    }
                }
                else
                {
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02138AV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "REASN_CODE";

                    _UID02138AV.ZZPanels["UID02138A", "lookup"] = _UID02138AV.ZZLookup;
                    _UID02138AV.ZZPanels["UID02138A", "column"] = _UID02138AV.ZZWebOption;
                }
            }
            else if (cDefined_Code == "PICKUP")
            {
                // Splits ZZEventOpts into '|'-separated key '=' value pairs, Base64-decoding as it
                // goes. Only the REASN_CODE pair is used.
                Spliter objSpliter = new Spliter(_UID02138AV.ZZEventOpts);
                objSpliter.Separator = '|';
                objSpliter.Separatorb = '=';
                objSpliter.DecodeBase64 = true;
                objSpliter.Split();
                Entity.REASN_CODE = objSpliter["REASN_CODE"];
            }
            else if (cDefined_Code == "ACTIVETAB")
            {
                // Restores the lookup, column, stage and view status saved in the panel state,
                // then reselects the row by the saved "XREASN_CODE" value.
                _UID02138AV.ZZLookup = _UID02138AV.ZZPanels["UID02138A", "lookup"];
                _UID02138AV.ZZWebOption = _UID02138AV.ZZPanels["UID02138A", "column"];
                _UID02138AV.ZZEventStage = _UID02138AV.ZZPanels["UID02138A", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02138AV.ZZPanels.getVContexts("UID02138A", "view_status");

                Entity.REASN_CODE = _UID02138AV.ZZPanels["UID02138A", "XREASN_CODE"];
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");

            // For codes other than the three above, for example "NEXT" from OnDelete, only
            // UDEF_CODE is set before this call.
            UID02138AE theEntity = _UID02138AM.Retrieves(_XEventArgs,Entity );

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + theEntity.DATA_STATUS_CODE);
            foreach (LogisticException oExceptions in theEntity.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + oExceptions.Name + " - " + oExceptions.Logistic + " - " + oExceptions.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + theEntity.Exceptions.Count);
            ZZTrace.Debug(ZFILE_NAME, theEntity.REASN_CODE);

            if (cDefined_Code == "LOOKUP")
            {
                if (theEntity.DATA_STATUS_CODE == "Verified")
                {
                    _UID02138AV.Entity = theEntity;
                    _UID02138AV.ZZVIEW_STATUS_CODE = _UID02138AV.ZZEventStatus;
                    _UID02138AV.ZZVIEW_STAGEU_CODE = _UID02138AV.ZZEventStage;
                }
            }
            else
            {
                if (theEntity.DATA_STATUS_CODE == "Verified")
                {
                    _UID02138AV.Entity = theEntity;
                    _UID02138AV.ZZVIEW_STATUS_CODE = _UID02138AV.ZZEventStatus;
                    _UID02138AV.ZZVIEW_STAGEU_CODE = _UID02138AV.ZZEventStage;
                }
            }

            // The exceptions are copied whether or not the entity was accepted, so a failed lookup
            // still reports its errors.
            _UID02138AV.Exceptions = theEntity.Exceptions;
        }

        public override void OnDefault()
        {
            UID02138AE theEntity = _UID02138AM.Default(_UID02138AV.Entity);

            if (theEntity.Exceptions.Count == 0)
            {
                // The commit happens before the entity is adopted. On any exception nothing is
                // committed, and Process closes the context afterwards.
                Trans.Commit();
                _UID02138AV.Entity = theEntity;
                _UID02138AV.ZZVIEW_STATUS_CODE = _UID02138AV.ZZEventStatus;
                _UID02138AV.ZZVIEW_STAGEU_CODE = _UID02138AV.ZZEventStage;
            }

            _UID02138AV.Exceptions = theEntity.Exceptions;
        }

        public override void OnUpdate()
        {
            UID02138AE theEntity = _UID02138AM.Update(_UID02138AV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + theEntity.DATA_STATUS_CODE);
            foreach (LogisticException oExceptions in theEntity.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + oExceptions.Name + " - " + oExceptions.Logistic + " - " + oExceptions.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + theEntity.Exceptions.Count);

            if (theEntity.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02138AV.Entity = theEntity;
                _UID02138AV.ZZVIEW_STATUS_CODE = _UID02138AV.ZZEventStatus;
                _UID02138AV.ZZVIEW_STAGEU_CODE = _UID02138AV.ZZEventStage;
            }

            _UID02138AV.Exceptions = theEntity.Exceptions;
        }

        public override void OnAddNew()
        {
            UID02138AE theEntity = _UID02138AM.AddNew(_UID02138AV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + theEntity.DATA_STATUS_CODE);
            foreach (LogisticException oExceptions in theEntity.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + oExceptions.Name + " - " + oExceptions.Logistic + " - " + oExceptions.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + theEntity.Exceptions.Count);

            if (theEntity.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02138AV.Entity = theEntity;
                _UID02138AV.ZZVIEW_STATUS_CODE = _UID02138AV.ZZEventStatus;
                _UID02138AV.ZZVIEW_STAGEU_CODE = _UID02138AV.ZZEventStage;
            }

            _UID02138AV.Exceptions = theEntity.Exceptions;
        }

        public override void OnDelete()
        {

            UID02138AE theEntity = _UID02138AM.Delete(_UID02138AV.Entity);

            if (theEntity.Exceptions.Count == 0)
            {
                Trans.Commit();
                OnRetrieve("NEXT");
                _UID02138AV.ZZVIEW_STATUS_CODE = _UID02138AV.ZZEventStatus;
                _UID02138AV.ZZVIEW_STAGEU_CODE = _UID02138AV.ZZEventStage;
            }

            _UID02138AV.Exceptions = theEntity.Exceptions;
        }

        public override void OnUserDef(String cAction_Code, String cDefined_Code)
        {
            // Passes the action code, the current view status and this screen's sender name to the
            // model. Unlike the other write handlers, this one never calls Trans.Commit.
            _XEventArgs.UDEF_CODE = cDefined_Code;

            _XEventArgs.Events = cAction_Code;
            _XEventArgs.STATUS_CODE = _UID02138AV.ZZVIEW_STATUS_CODE;
            _XEventArgs.Sender = "UID02138A";

            UID02138AE theEntity = _UID02138AM.UserDefine(_XEventArgs, _UID02138AV.Entity);

            if (theEntity.Exceptions.Count == 0)
            {
                _UID02138AV.Entity = theEntity;
                _UID02138AV.ZZVIEW_STATUS_CODE = _UID02138AV.ZZEventStatus;
                _UID02138AV.ZZVIEW_STAGEU_CODE = _UID02138AV.ZZEventStage;
                ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
            }

            _UID02138AV.Exceptions = theEntity.Exceptions;
        }

        public override void Process()
        {
            try
            {
                // Opens a new context for each request, using the DbName set in OnInit. The model
                // is given the same context, so the handlers' Trans.Commit covers the model's
                // writes.
                Trans = new StreamContext(DbName);
                Trans.Writeable = true;
                _UID02138AM.Trans = Trans;
                _UID02138AM.ZZLiveBlock = _UID02138AV.ZZLiveBlock;

                // The model is initialised with the transaction and live block in place before
                // base.Process runs.
                _UID02138AM.Initialize();
                base.Process();
                ZZTrace.Debug(ZFILE_NAME, "Process");
            }
            catch (LogisticException ex)
            {
                // Only LogisticException is added to the view's Exceptions. Other exceptions are
                // just logged and rolled back. A failing rollback is logged and does not escape.
                _UID02138AV.Exceptions.Add(ex);
                ZZTrace.Error(ZFILE_NAME, ex);
                try
                {
                    Trans?.RollBack();
                }
                catch (Exception err)
                {
                    ZZTrace.Error(ZFILE_NAME, err);
                }
            }
            catch (Exception err)
            {
                ZZTrace.Error(ZFILE_NAME, err);
                try
                {
                    Trans?.RollBack();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // The context is closed on every path, committed or not.
                Trans?.Close();
                ZZTrace.Debug(ZFILE_NAME, "Finally");
            }
        }

        public override void OnInit(HttpContext objHttpContext)
        {
            // The view reads the request first. Its DbName, event arguments, status and logon ID
            // are then copied into this action and the model, and setValue runs last.
            _UID02138AV.OnInit(objHttpContext);
            DbName = _UID02138AV.DbName;
            ZZEventArgs = _UID02138AV.ZZEventArgs;
            ZZVIEW_STATUS_CODE = _UID02138AV.ZZVIEW_STATUS_CODE;
            _UID02138AM.ZZLOGON_ID = _UID02138AV.ZZLOGON_ID;
            _UID02138AV.setValue();
        }

        public override void Render(HtmlTextWriter objTextWriter)
        {
            // getValue runs before Render so the view writes its current values.
            _UID02138AV.getValue();
            _UID02138AV.Render(objTextWriter);
        }
    }
}
