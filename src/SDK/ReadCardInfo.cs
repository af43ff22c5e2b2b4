/*
 * Holds the values read from one card as a plain mutable object. It has twenty-five private string
 * fields, and each is exposed through a public property whose getter and setter pass the value
 * through unchanged. Nothing in the class parses, trims, converts or checks these values, so any
 * rules on their content must be kept by whoever sets or reads them.
 */
using System;

namespace SDK
{
    /// <summary>
    /// Has no explicit constructor and overrides no members, so instances are created empty and two
    /// instances are equal only if they are the same object.
    /// </summary>
    public class ReadCardInfo
    {
        /// <summary>
        /// Every field starts as null and stays null until its property is assigned.
        /// </summary>
        private String _CARD_ID;
        private String _STUDorTEARCHER_ID;
        private String _STUD_NAME;
        private String _ID;
        private String _IDTYPE;
        private String _SCH_ID;
        private String _SCH_NAME;
        /// <summary>
        /// Stored as text, like _ISSUE_DATETIME, so no date format is enforced.
        /// </summary>
        private String _BIRTHDATE;
        private String _GENDER;
        private String _ETH;
        private String _NATION;
        private String _STAGE;
        private String _G_NAME;
        private String _G_TYPE;
        private String _G_TEL;
        private String _ISSUE_SN;
        private String _ISSUE_DATETIME;
        private String _PhyCardNo;
        /// <summary>
        /// A string rather than a bool, so callers must compare its text; any value assigned is
        /// kept as is.
        /// </summary>
        private String _IsBlackCard;
        private String _PlaceName;
        private String _PlaceCode;
        private String _LicenseCode;
        private String _ReadPosSN;
        private String _PSAMCardNo;
        private String _SDKVersion;
        /// <summary>
        /// Like every property below, this reads and writes its backing field directly, with no
        /// side effects or notification on change.
        /// </summary>
        public String CARD_ID
        {
            get
            {
                return _CARD_ID;
            }
            set
            {
                _CARD_ID = value;
            }
        }
        public String STUDorTEARCHER_ID
        {
            get
            {
                return _STUDorTEARCHER_ID;
            }
            set
            {
                _STUDorTEARCHER_ID = value;
            }
        }
        public String STUD_NAME
        {
            get
            {
                return _STUD_NAME;
            }
            set
            {
                _STUD_NAME = value;
            }
        }
        public String ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        public String IDTYPE
        {
            get
            {
                return _IDTYPE;
            }
            set
            {
                _IDTYPE = value;
            }
        }
        public String SCH_ID
        {
            get
            {
                return _SCH_ID;
            }
            set
            {
                _SCH_ID = value;
            }
        }
        public String SCH_NAME
        {
            get
            {
                return _SCH_NAME;
            }
            set
            {
                _SCH_NAME = value;
            }
        }
        public String BIRTHDATE
        {
            get
            {
                return _BIRTHDATE;
            }
            set
            {
                _BIRTHDATE = value;
            }
        }
        public String GENDER
        {
            get
            {
                return _GENDER;
            }
            set
            {
                _GENDER = value;
            }
        }
        public String ETH
        {
            get
            {
                return _ETH;
            }
            set
            {
                _ETH = value;
            }
        }
        public String NATION
        {
            get
            {
                return _NATION;
            }
            set
            {
                _NATION = value;
            }
        }
        public String STAGE
        {
            get
            {
                return _STAGE;
            }
            set
            {
                _STAGE = value;
            }
        }
        public String G_NAME
        {
            get
            {
                return _G_NAME;
            }
            set
            {
                _G_NAME = value;
            }
        }
        public String G_TYPE
        {
            get
            {
                return _G_TYPE;
            }
            set
            {
                _G_TYPE = value;
            }
        }
        public String G_TEL
        {
            get
            {
                return _G_TEL;
            }
            set
            {
                _G_TEL = value;
            }
        }
        public String ISSUE_SN
        {
            get
            {
                return _ISSUE_SN;
            }
            set
            {
                _ISSUE_SN = value;
            }
        }
        public String ISSUE_DATETIME
        {
            get
            {
                return _ISSUE_DATETIME;
            }
            set
            {
                _ISSUE_DATETIME = value;
            }
        }
        public String PhyCardNo
        {
            get
            {
                return _PhyCardNo;
            }
            set
            {
                _PhyCardNo = value;
            }
        }
        /// <summary>
        /// Returns whatever text was last assigned; null if it was never set.
        /// </summary>
        public String IsBlackCard
        {
            get
            {
                return _IsBlackCard;
            }
            set
            {
                _IsBlackCard = value;
            }
        }
        public String PlaceName
        {
            get
            {
                return _PlaceName;
            }
            set
            {
                _PlaceName = value;
            }
        }
        public String PlaceCode
        {
            get
            {
                return _PlaceCode;
            }
            set
            {
                _PlaceCode = value;
            }
        }
        public String LicenseCode
        {
            get
            {
                return _LicenseCode;
            }
            set
            {
                _LicenseCode = value;
            }
        }
        public String ReadPosSN
        {
            get
            {
                return _ReadPosSN;
            }
            set
            {
                _ReadPosSN = value;
            }
        }
        public String PSAMCardNo
        {
            get
            {
                return _PSAMCardNo;
            }
            set
            {
                _PSAMCardNo = value;
            }

        }
        /// <summary>
        /// This is the last of the properties, and like the others it has no default value of its
        /// own.
        /// </summary>
        public String SDKVersion
        {
            get
            {
                return _SDKVersion;
            }
            set
            {
                _SDKVersion = value;
            }

        }
    }
}
