/*
 * Defines the record for one REASNTM row, the reason code and its name, plus the state that
 * travels with it between the model and the screen. Two properties are tied to REASNTM columns.
 * The other mapped properties (the security codes and the add/change stamps) carry no table or
 * column name. The unmapped fields hold processing state: the exceptions gathered by the model, a
 * data status and activity codes. The UI handlers only accept a returned entity when its
 * Exceptions list is empty or its status is "Verified".
 */
using System.Collections.Generic;

using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
    public class UID02138AE : EntityObject
    {
        private string _REASN_CODE = "";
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
        /// Collects the LogisticException objects raised while processing this entity. UID02138AUI
        /// commits the transaction and adopts the entity only when Count is 0, and always copies
        /// the list to the view so it can show it.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        private string _DATA_ATVT_CODE = "";
        /// <summary>
        /// Starts as "Unproven". OnRetrieve in UID02138AUI replaces the view's entity only when the
        /// model has set this to "Verified".
        /// </summary>
        private string _DATA_STATUS_CODE = "Unproven";
        private string _ATVT_CODE = "";
        private string _P_DATA = "";
        private Wxf _Wxf = new Wxf();

        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }
        public string DATA_ATVT_CODE
        {
            get { return _DATA_ATVT_CODE; }
            set { _DATA_ATVT_CODE = value; }
        }
        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }
        public string P_DATA
        {
            get { return _P_DATA; }
            set { _P_DATA = value; }
        }
        public Wxf Wxf
        {
            get { return _Wxf; }
            set { _Wxf = value; }
        }
        /// <summary>
        /// Builds the row key as a single key=value pair and Base64-encodes it. For example,
        /// REASN_CODE "A1" encodes the text "REASN_CODE=A1". This is the same '='-joined form that
        /// the PICKUP branch in UID02138AUI splits and Base64-decodes to read REASN_CODE back.
        /// </summary>
        public string PK_DATA
        {
            get { return ZZGeneral.Base64Encoder("REASN_CODE=" + this.REASN_CODE); }
        }

        private string _USECURITY_CODE1 = "";
        /// <summary>
        /// Bare AttributeMapping, unlike the REASNTM columns above, gives no table or column name.
        /// </summary>
        [AttributeMapping]
        public string USECURITY_CODE1
        {
            get { return _USECURITY_CODE1; }
            set { _USECURITY_CODE1 = value; }
        }
        private string _USECURITY_CODE2 = "";
        [AttributeMapping]
        public string USECURITY_CODE2
        {
            get { return _USECURITY_CODE2; }
            set { _USECURITY_CODE2 = value; }
        }
        private string _USECURITY_CODE3 = "";
        [AttributeMapping]
        public string USECURITY_CODE3
        {
            get { return _USECURITY_CODE3; }
            set { _USECURITY_CODE3 = value; }
        }
        private string _USECURITY_CODE4 = "";
        [AttributeMapping]
        public string USECURITY_CODE4
        {
            get { return _USECURITY_CODE4; }
            set { _USECURITY_CODE4 = value; }
        }
        private string _USECURITY_CODE5 = "";
        [AttributeMapping]
        public string USECURITY_CODE5
        {
            get { return _USECURITY_CODE5; }
            set { _USECURITY_CODE5 = value; }
        }
        private string _USECURITY_CODE6 = "";
        [AttributeMapping]
        public string USECURITY_CODE6
        {
            get { return _USECURITY_CODE6; }
            set { _USECURITY_CODE6 = value; }
        }
        /// <summary>
        /// Defaults to 50 rather than 0, unlike the string fields, which all default to "".
        /// </summary>
        private int _USECURITY_RIGHT = 50;
        [AttributeMapping]
        public int USECURITY_RIGHT
        {
            get { return _USECURITY_RIGHT; }
            set { _USECURITY_RIGHT = value; }
        }

        private string _UZADD_DATE = "";
        [AttributeMapping]
        public string UZADD_DATE
        {
            get { return _UZADD_DATE; }
            set { _UZADD_DATE = value; }
        }
        private string _UZADD_USER = "";
        [AttributeMapping]
        public string UZADD_USER
        {
            get { return _UZADD_USER; }
            set { _UZADD_USER = value; }
        }
        private string _UZCHG_DATE = "";
        [AttributeMapping]
        public string UZCHG_DATE
        {
            get { return _UZCHG_DATE; }
            set { _UZCHG_DATE = value; }
        }
        private string _UZCHG_USER = "";
        [AttributeMapping]
        public string UZCHG_USER
        {
            get { return _UZCHG_USER; }
            set { _UZCHG_USER = value; }
        }

    }
}
