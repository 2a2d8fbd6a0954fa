/*
 * Maintains the reason master table REASNTM, whose rows are keyed by REASN_CODE and carry a name
 * in REASN_NAME01. A caller sets the inherited Trans, ZZLiveBlock and ZZLOGON_ID, then calls
 * Initialize, which hands them to the helper objects so that all work shares one transaction and
 * one user. Each public operation first checks the user's right on screen UID02138A. Problems are
 * reported by appending a LogisticException to the entity's Exceptions list rather than by
 * throwing, and the same entity is returned. Search fills a grid of rows, Retrieves loads a single
 * record for navigation, and AddNew, Update and Delete change single rows, the first two after
 * Verify.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;
using System.Web;

using Dot.StreamObject;

using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

using MF = Ixlelin.Framework;

namespace Ixlelin.UserPanel {
  /// <summary>
  /// Holds no row state between calls apart from the criteria fields; every method reads its input
  /// from the entity passed in and writes results back into that same entity.
  /// </summary>
  public class UID02138AM : BLogic {
    /// <summary>
    /// Physical file name
    /// </summary>
    private const string ZFILE_NAME = "UID02138AM";

    /// <summary>
    /// Edition
    /// </summary>
    private const string IXLELIN_EDITION = "MIN";

    /// <summary>
    /// Update and Delete replace this field on each call; Retrieves declares a local of the same
    /// name, so this field only ever holds the criteria of the last Update or Delete.
    /// </summary>
    private CriteriaRetrieve objRetrieveEntity;

    private List<EntityObject> objEntityContainer;

    /// <summary>
    /// Entity condition
    /// </summary>
    private Condition objCondition;

    /// <summary>
    /// Class that handles the default value of attribute
    /// </summary>
    private ZZDefault objDefault = new ZZDefault();

    /// <summary>
    /// Class that handles data permission
    /// </summary>
    private ZZDataPermission _DataPermission = new ZZDataPermission();

    /// <summary>
    /// Class that handles access permission
    /// </summary>
    private ZZDocsPermission _DocsPermission = new ZZDocsPermission();

    /// <summary>
    /// Class that handles setting values
    /// </summary>
    private ZZSetting _Setting = new ZZSetting();

    /// <summary>
    /// Turns the stored DateTime audit columns into the strings placed in the UZADD_DATE and
    /// UZCHG_DATE display fields.
    /// </summary>
    private XConvert _Convert = new XConvert();

    /// <summary>
    /// Defaults are looked up under the screen code UID02138A, the same code the permission checks
    /// use.
    /// </summary>
    public UID02138AM() {
      objDefault.UID_CODE = "UID02138A";
    }

    /// <summary>
    /// Must run before any other method, because it copies the transaction, live block and logon ID
    /// into every helper. Data access for REASNTM is computed once here; AddNew computes it again
    /// before reading ACCESS_AUTH.
    /// </summary>
    public void Initialize() {
      objDefault.ZZLiveBlock = ZZLiveBlock;
      objDefault.Trans = Trans;
      objDefault.ZZLOGON_ID = ZZLOGON_ID;

      _Convert.ZZLiveBlock = ZZLiveBlock;
      _Convert.Trans = Trans;

      _DataPermission.ZZLiveBlock = ZZLiveBlock;
      _DataPermission.Trans = Trans;
      _DataPermission.TABLE_NAME = "REASNTM";
      _DataPermission.ZZLOGON_ID = ZZLOGON_ID;
      _DataPermission.DataAccessRight();

      _DocsPermission.ZZLiveBlock = ZZLiveBlock;
      _DocsPermission.Trans = Trans;

      _Setting.ZZLOGON_ID = ZZLOGON_ID;
      _Setting.Trans = Trans;
    }

    /// <summary>
    /// Trims REASN_CODE in place, so the caller's entity is changed. REASN_CODE must not be null
    /// because Trim runs before the emptiness test. Each missing field adds its own DataMiss, so a
    /// blank code and a blank name together give two exceptions.
    /// </summary>
    public UID02138AE Verify(UID02138AE _Entity) {
      _Entity.REASN_CODE = _Entity.REASN_CODE.Trim();

      if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.REASN_CODE)) {
        _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataMiss", ""));
      }

      if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.REASN_NAME01)) {
        _Entity.Exceptions.Add(new LogisticException("REASN_NAME01", "DataMiss", ""));
      }

      return _Entity;
    }

    /// <summary>
    /// Returns a new list, but it holds the same entity objects, so the input entities are trimmed
    /// and carry their exceptions too.
    /// </summary>
    public List<UID02138AE> Verify(List<UID02138AE> _Entitys) {
      List<UID02138AE> _ReturnEntitys = new List<UID02138AE>();
      foreach (UID02138AE _Entity in _Entitys) {
        _ReturnEntitys.Add(Verify(_Entity));
      }
      return _ReturnEntitys;
    }

    /// <summary>
    /// Each field is replaced by whatever getDefault returns for that attribute name given the
    /// current value.
    /// </summary>
    public UID02138AE Default(UID02138AE _Entity) {
      _Entity.REASN_CODE = objDefault.getDefault("REASN_CODE", _Entity.REASN_CODE);
      _Entity.REASN_NAME01 = objDefault.getDefault("REASN_NAME01", _Entity.REASN_NAME01);

      return _Entity;
    }

    public List<UID02138AE> Default(List<UID02138AE> _Entitys) {
      List<UID02138AE> _ReturnEntitys = new List<UID02138AE>();
      foreach (UID02138AE _Entity in _Entitys) {
        _ReturnEntitys.Add(Default(_Entity));
      }
      return _ReturnEntitys;
    }

    /// <summary>
    /// Search
    /// </summary>
    public UID02138AE Search(XEventArgs objEventArgs, UID02138AE _Entity) {
      // Without ACCESS rights the entity comes back with NotAccessRight and no grid is built.
      if (!_DocsPermission.AccessRight("UID02138A", ZZLOGON_ID, "ACCESS")) {
        _Entity.Exceptions.Add(new LogisticException("UID02138A", "NotAccessRight", ""));
        return _Entity;
      }

      ZZSQLStatement _SQLStatement = new ZZSQLStatement();

      _SQLStatement.Trans = Trans;
      _SQLStatement.UID_CODE = "UID02138A";
      _SQLStatement.ZZLiveBlock = ZZLiveBlock;
      // Asks for one row more than Top; with Top = 20, up to 21 rows are read and all of them are
      // written to the grid.
      _SQLStatement.Restrict = objEventArgs.Top + 1;
      _SQLStatement.Process("QID02138A");

      ZZQLite _Lite = _SQLStatement.oZZQLite;

      // Applies three optional filters, each taken as a pair of Tn and Vn values from the event
      // data.
      _Lite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
      _Lite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
      _Lite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);
      _Lite.Make();

      QueryRows _QueryRows = new QueryRows(Trans);
      _QueryRows.CommandText = _Lite.SQLStatement;
      _QueryRows.Top = objEventArgs.Top + 1;
      _QueryRows.Open();

      // Grid columns are declared in AttributeMappings order. The loop below reads query columns
      // by position in that same order, so both must stay aligned.
      Wxf _Wxf = new Wxf();
      _Wxf.XDeclareStart();
      foreach (AttributeMapping _AttributeMapping in _Lite.AttributeMappings) {
        _Wxf.XDeclare(_AttributeMapping);
      }
      _Wxf.XDeclareFinal();

      ZZCOLUMN _Column = new ZZCOLUMN();
      _Column.Trans = Trans;
      // Builds one grid row per result row and copies each cell by its column index.
      while(!_QueryRows.EOF) {
        String _PK_DATA = "";
        _Wxf.AddNew();
        Int32 ColIndex = 0;
        foreach (AttributeMapping _AttributeMapping in _Lite.AttributeMappings) {
          Object _Temp = _QueryRows[ColIndex];

          _Wxf[_AttributeMapping.Name] = _Temp;

          // Loads the column metadata for every cell of every row, to learn whether that column is
          // part of the primary key.
          _Column.getDefault(_AttributeMapping.TableName, _AttributeMapping.ColumnName);
          // Each key column adds Base64("COLUMN=value"), and the pieces are joined with "|". For
          // example, REASN_CODE = A01 gives the single piece Base64("REASN_CODE=A01"), and two key
          // columns would give "piece1|piece2".
          if (_Column.PK_COLUMN_BIT) {
            if (_PK_DATA != "") {
              _PK_DATA += "|";
            }
            _PK_DATA += ZZGeneral.Base64Encoder(_AttributeMapping.ColumnName + "=" + _Temp);
          }
          ColIndex++;
        }
        _Wxf.PK_DATA = _PK_DATA;
        _Wxf.Update();
        _QueryRows.MoveNext();
      }
      _QueryRows.Close();

      _Entity.Wxf = _Wxf;
      return _Entity;
    }

    /// <summary>
    /// Retrieve
    /// </summary>
    public UID02138AE Retrieves(XEventArgs objEventArgs, UID02138AE _Entity) {
      if (!_DocsPermission.AccessRight("UID02138A", ZZLOGON_ID, "ACCESS")) {
        _Entity.Exceptions.Add(new LogisticException("UID02138A", "NotAccessRight", ""));
        return _Entity;
      }

      List<UID02138AE> _ReturnEntitys = new List<UID02138AE>();

      // Navigation always reads the REASNTMEntity table. Only the first row returned is used, so
      // each case sets a filter and an order that put the wanted record first.
      CriteriaRetrieve objRetrieveEntity = new CriteriaRetrieve(typeof(Ixlelin.Entity.REASNTMEntity));
      objRetrieveEntity.Top = objEventArgs.Top;

      objCondition = objRetrieveEntity.NewCondition();

      // The sort direction comes from the ZZOrderByAsc setting, with YES as the default. All the
      // movement cases below are mirrored when it is false.
      bool _Asc = _Setting.getBoolean("ZZOrderByAsc", "YES");
      switch (objEventArgs.UDEF_CODE) {
        case "FIRST": //Move to the first
          objRetrieveEntity.OrderBy(@"REASN_CODE", _Asc);
          break;

        // Reverses the order so that the last record comes first.
        case "LAST": //Move to the last
          objRetrieveEntity.OrderBy(@"REASN_CODE", !_Asc);
          break;

        // Starts from P_DATA when it is set, else from the current code. With ascending order and
        // codes A, B, C, standing on B gives > B ordered ascending, so the result is C.
        case "NEXT": //Move to the next
          if (_Entity.P_DATA == "") {
            if (_Asc) {
              objCondition.GreaterThan(@"REASN_CODE", _Entity.REASN_CODE);
            }
            else {
              objCondition.LessThan(@"REASN_CODE", _Entity.REASN_CODE);
            }
          }
          else {
            if (_Asc) {
              objCondition.GreaterThan(@"REASN_CODE", _Entity.P_DATA);
            }
            else {
              objCondition.LessThan(@"REASN_CODE", _Entity.P_DATA);
            }
          }
          objRetrieveEntity.OrderBy(@"REASN_CODE", _Asc);
          break;

        // Uses the mirrored filter and reverses the order, so the nearest record comes first. With
        // ascending codes A, B, C, standing on B gives < B ordered descending, so the result is A.
        case "PREV": //Move to the previous
          if (_Asc) {
            objCondition.LessThan(@"REASN_CODE", _Entity.REASN_CODE);
            objRetrieveEntity.OrderBy(@"REASN_CODE", !_Asc);
          }
          else {
            objCondition.GreaterThan(@"REASN_CODE", _Entity.REASN_CODE);
            objRetrieveEntity.OrderBy(@"REASN_CODE", !_Asc);
          }
          break;

        case "CANCEL": //Move to the first
          objRetrieveEntity.OrderBy(@"REASN_CODE", _Asc);
          break;

        // LOOKUP_COLUMN_NAME may list several columns separated by ';', and each one is matched
        // against the same LOOKUP_DATA.
        case "LOOKUP":
          ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"], new Object[] {});
          ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"], new Object[] {});

          String lookup_column_name = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
          String lookup_data        = objEventArgs.Data["LOOKUP_DATA"];
          lookup_column_name += ";";
          String[] _LOOKUP_COLUMN_NAMES = lookup_column_name.Split(';');

          for (int i = 0; i < _LOOKUP_COLUMN_NAMES.Length; i++) {
            String _COLUMN_NAME = _LOOKUP_COLUMN_NAMES[i];
            // When the event data holds more than one entry, each match goes into its own nested
            // condition from NewCondition rather than straight onto objCondition.
            if (objEventArgs.Data.Count > 1) {
              Condition orCondition = objCondition.NewCondition();
              orCondition.Expression(_COLUMN_NAME, lookup_data);
            }
            else {
              objCondition.Expression(_COLUMN_NAME, lookup_data);
            }
          }
          objRetrieveEntity.OrderBy(@"REASN_CODE", _Asc);
          break;

        // An empty code adds no filter, so the first record in sort order is returned.
        case "ACTIVETAB":
          if (_Entity.REASN_CODE != "") {
            objCondition.Equals(@"REASN_CODE", _Entity.REASN_CODE);
          }
          objRetrieveEntity.OrderBy(@"REASN_CODE", _Asc);
          break;

        default:
          if (_Entity.REASN_CODE != "") {
            objCondition.Equals(@"REASN_CODE", _Entity.REASN_CODE);
          }
          objRetrieveEntity.OrderBy(@"REASN_CODE", _Asc);
          break;
      }

      // The user's data-access filter is added after the navigation filter, so every mode only
      // sees rows the user may access.
      _DataPermission.AccessCondition(objCondition);

      List<Ixlelin.Entity.REASNTMEntity> _Entities = Trans.RetrieveEntitys<Ixlelin.Entity.REASNTMEntity>(objRetrieveEntity);
      ZZTrace.Debug(ZFILE_NAME, "...123456...[" + _Entities.Count, new Object[] {});

      // An empty result is mapped per mode: NEXT gives DataEOF, PREV gives DataBOF, and FIRST or
      // LAST gives DataBlank. Each of these returns at once.
      if (_Entities.Count == 0 && objEventArgs.UDEF_CODE == "NEXT") {
        _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataEOF", "DataEOF"));
        return _Entity;
      }

      if (_Entities.Count == 0 && objEventArgs.UDEF_CODE == "PREV") {
        _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataBOF", "DataBOF"));
        return _Entity;
      }

      if (_Entities.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST")) {
        _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataBlank", "DataBlank"));
        return _Entity;
      }

      // With no rows, LOOKUP, ACTIVETAB and the default case return the entity unchanged and
      // without exceptions. CANCEL only marks it Verified.
      if (_Entities.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP") {
      }
      else
      if (_Entities.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB") {
      }
      else
      if (_Entities.Count == 0) {
        if (objEventArgs.UDEF_CODE == "CANCEL") {
          _Entity.DATA_STATUS_CODE = "Verified";
        }
      }
      else {
        // Copies the first row into the entity, including its audit and security columns, and
        // marks the entity Verified.
        Ixlelin.Entity.REASNTMEntity _Entity0 = _Entities[0];

        _Entity.REASN_CODE = _Entity0.REASN_CODE;
        _Entity.REASN_NAME01 = _Entity0.REASN_NAME01;

        _Entity.UZADD_DATE = _Convert.ToDateTimeString(_Entity0.ZADD_DATE);
        _Entity.UZADD_USER = _Entity0.ZADD_USER;

        _Entity.UZCHG_DATE = _Convert.ToDateTimeString(_Entity0.ZCHG_DATE);
        _Entity.UZCHG_USER = _Entity0.ZCHG_USER;

        _Entity.USECURITY_CODE1 = _Entity0.ZSECURITY_CODE1;
        _Entity.USECURITY_CODE2 = _Entity0.ZSECURITY_CODE2;
        _Entity.USECURITY_CODE3 = _Entity0.ZSECURITY_CODE3;
        _Entity.USECURITY_CODE4 = _Entity0.ZSECURITY_CODE4;
        _Entity.USECURITY_CODE5 = _Entity0.ZSECURITY_CODE5;
        _Entity.USECURITY_CODE6 = _Entity0.ZSECURITY_CODE6;

        _Entity.DATA_STATUS_CODE   = "Verified";
      }

      return _Entity;
    }

    /// <summary>
    /// Add
    /// </summary>
    public UID02138AE AddNew(UID02138AE _Entity) {
      // Needs the ADDNEW right, and records the activity before validating.
      if (!_DocsPermission.AccessRight("UID02138A", ZZLOGON_ID, "ADDNEW")) {
        _Entity.Exceptions.Add(new LogisticException("UID02138A", "NotAddnewRight", ""));
        return _Entity;
      }

      _Entity.ATVT_CODE = "ADDNEW";

      // Verify trims the code first, so the duplicate check below uses the trimmed key.
      _Entity = Verify(_Entity);

      if(_Entity.Exceptions.Count > 0) {
        return _Entity;
      }

      Ixlelin.Entity.REASNTMEntity _Entity2 = new Ixlelin.Entity.REASNTMEntity();
      
      ZZHDKeyLib _HDKeyLib = new ZZHDKeyLib();
      _HDKeyLib.Trans = Trans;

      _Entity2.REASN_CODE = _Entity.REASN_CODE;
      // Loads by key into the new entity. A Verified result means the code already exists, and
      // DataExist is returned with that code.
      Trans.RetrieveEntity(_Entity2);
      if (_Entity2.Verified) {
        _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataExist", _Entity.REASN_CODE));
        return _Entity;
      }

      _Entity2.ZADD_DATE = DateTime.Now; // Created date
      _Entity2.ZADD_USER = ZZLOGON_ID; // Created user ID

      // Computes data access again so that the new row is stamped with the current user's six
      // security codes and security right.
      _DataPermission.TABLE_NAME = "REASNTM";
      _DataPermission.DataAccessRight();
      _Entity2.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
      _Entity2.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
      _Entity2.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
      _Entity2.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
      _Entity2.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
      _Entity2.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
      _Entity2.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");

      _Entity.UZADD_DATE = _Convert.ToDateTimeString(_Entity2.ZADD_DATE);
      _Entity.UZADD_USER = _Entity2.ZADD_USER;

      // The change columns are not set on a new row, so these echo whatever the new entity holds
      // for them.
      _Entity.UZCHG_DATE = _Convert.ToDateTimeString(_Entity2.ZCHG_DATE);
      _Entity.UZCHG_USER = _Entity2.ZCHG_USER;

      _Entity.USECURITY_CODE1 = _Entity2.ZSECURITY_CODE1;      
      _Entity.USECURITY_CODE2 = _Entity2.ZSECURITY_CODE2;
      _Entity.USECURITY_CODE3 = _Entity2.ZSECURITY_CODE3;
      _Entity.USECURITY_CODE4 = _Entity2.ZSECURITY_CODE4;
      _Entity.USECURITY_CODE5 = _Entity2.ZSECURITY_CODE5;
      _Entity.USECURITY_CODE6 = _Entity2.ZSECURITY_CODE6;

      
      _Entity2.REASN_CODE = _Entity.REASN_CODE;
      _Entity2.REASN_NAME01 = _Entity.REASN_NAME01;
      // Persists through the shared transaction. Only after that is the entity marked Verified.
      Trans.SaveChanges(_Entity2);

      _Entity.DATA_STATUS_CODE   = "Verified";

      return _Entity;
    }

    /// <summary>
    /// Update
    /// </summary>
    public UID02138AE Update(UID02138AE _Entity) {
      if (!_DocsPermission.AccessRight("UID02138A", ZZLOGON_ID, "UPDATE")) {
        _Entity.Exceptions.Add(new LogisticException("UID02138A", "NotUpdateRight", ""));
        return _Entity;
      }

      _Entity.ATVT_CODE = "UPDATE";
      
      // This test runs before Verify trims, so a code of only spaces passes it and is caught by
      // Verify instead.
      if (_Entity.REASN_CODE == "") {
        _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataMiss", ""));
      }

      _Entity = Verify(_Entity);

      if(_Entity.Exceptions.Count > 0) {
        return _Entity;
      }

      objRetrieveEntity = new CriteriaRetrieve(typeof(Ixlelin.Entity.REASNTMEntity));
      objCondition = objRetrieveEntity.NewCondition();
      objCondition.Equals(@"REASN_CODE", _Entity.REASN_CODE);
      // A row excluded by the update condition added here is reported with the same DataNotFd as a
      // row that does not exist.
      _DataPermission.UpdateCondition(objCondition);

      EntityObject _Temp = Trans.RetrieveEntity(objRetrieveEntity);
      if (_Temp != null) {
        Ixlelin.Entity.REASNTMEntity _Entity2 = (Ixlelin.Entity.REASNTMEntity)_Temp;
        if (_Entity2.Verified) {
          _Entity2.ZCHG_DATE = DateTime.Now; // Changed date
          _Entity2.ZCHG_USER = ZZLOGON_ID; // Changed user ID

          // The row was found by this code, so only the name and the change audit columns actually
          // change.
          _Entity2.REASN_CODE = _Entity.REASN_CODE; // Reason code
          _Entity2.REASN_NAME01 = _Entity.REASN_NAME01; // Reason name

          Trans.SaveChanges(_Entity2);
          
          _Entity.UZADD_DATE = _Convert.ToDateTimeString(_Entity2.ZADD_DATE);
          _Entity.UZADD_USER = _Entity2.ZADD_USER;
          
          _Entity.UZCHG_DATE = _Convert.ToDateTimeString(_Entity2.ZCHG_DATE);
          _Entity.UZCHG_USER = _Entity2.ZCHG_USER;
          
          _Entity.USECURITY_CODE1 = _Entity2.ZSECURITY_CODE1;      
          _Entity.USECURITY_CODE2 = _Entity2.ZSECURITY_CODE2;
          _Entity.USECURITY_CODE3 = _Entity2.ZSECURITY_CODE3;
          _Entity.USECURITY_CODE4 = _Entity2.ZSECURITY_CODE4;
          _Entity.USECURITY_CODE5 = _Entity2.ZSECURITY_CODE5;
          _Entity.USECURITY_CODE6 = _Entity2.ZSECURITY_CODE6;

          _Entity.DATA_STATUS_CODE   = "Verified";
        }
        else {
          _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataNotFd", ""));
        }
      }
      else {
        _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataNotFd", ""));
      }
      return _Entity;
    }

    /// <summary>
    /// Delete
    /// </summary>
    public UID02138AE Delete(UID02138AE _Entity) {
      if (!_DocsPermission.AccessRight("UID02138A", ZZLOGON_ID, "DELETE")) {
        _Entity.Exceptions.Add(new LogisticException("UID02138A", "NotDeleteRight", ""));
        return _Entity;
      }

      _Entity.ATVT_CODE = "DELETE";

      // Delete does not call Verify and does not trim, so the code must match exactly as given.
      if (_Entity.REASN_CODE == "") {
        _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataMiss", ""));
        return _Entity;
      }

      objRetrieveEntity = new CriteriaRetrieve(typeof(Ixlelin.Entity.REASNTMEntity));
      objCondition = objRetrieveEntity.NewCondition();
      objCondition.Equals(@"REASN_CODE", _Entity.REASN_CODE);
      // Rows outside the user's delete condition are not found and report DataNotFd.
      _DataPermission.DeleteCondition(objCondition);

      EntityObject _Temp = Trans.RetrieveEntity(objRetrieveEntity);
      if (_Temp != null) {
        if (_Temp.Verified) {
          // A successful delete leaves Exceptions empty and does not change DATA_STATUS_CODE.
          Trans.DeleteEntity(_Temp);
        }
        else {
          _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataNotFd", ""));
          return _Entity;
        }
      }
      else {
        _Entity.Exceptions.Add(new LogisticException("REASN_CODE", "DataNotFd", ""));
      }

      return _Entity;
    }

    /// <summary>
    /// Handles user-defined events by returning the entity untouched.
    /// </summary>
    public UID02138AE UserDefine(XEventArgs objEventArgs, UID02138AE _Entity) {
      return _Entity;
    }
  }
}
