/*
 * Holds the settings for the game named 三公 as a plain data object. The parameterless constructor
 * gives every setting a default. After that, each property reads or writes its private backing
 * field with no checks. Inherited BaseConfig members are filled alongside the class's own fields,
 * so a new instance is complete before any caller touches it. Because every setter accepts any
 * value, a negative fee or a PlayNum1 above PlayNum2 is stored as given.
 */
namespace Tallenor.Yule
{
    public class SangongConfig : BaseConfig
    {
        /// <summary>
        /// Credit amounts are stored as long, and each is paired with an int type code; both pairs
        /// default to type 1 in the constructor.
        /// </summary>
        private long _beginExtcredits;
        private int _beginExtcreditsType;
        private long _feeExtcredits;
        private int _feeExtcreditsType;
        /// <summary>
        /// PlayNum1 and PlayNum2 default to 2 and 6; nothing in this class keeps the first at or
        /// below the second.
        /// </summary>
        private int _playNum1;
        private int _playNum2;
        private int _timeout;
        private int _minCard;
        /// <summary>
        /// The message and rule strings default to empty strings, not null.
        /// </summary>
        private string _beginMsg;
        private string _joinMsg;
        private string _endMsg;
        private string _rule;
        private bool _repeat;
        private int _minRate;

        /// <summary>
        /// Assigns through the public properties; since each setter only stores its value, this
        /// equals writing the fields directly.
        /// </summary>
        public SangongConfig()
        {
            this.Name = "三公";
            this.Status = true;
            this.Description = "";
            // MinExtcredits and MinExtcreditsType are inherited from BaseConfig, alongside Name,
            // Status and Description.
            this.MinExtcredits = 100;
            this.MinExtcreditsType = 1;
            this.MinRate = 1;
            // The L suffix makes 10 a long literal to match the long property.
            this.BeginExtcredits = 10L;
            this.BeginExtcreditsType = 1;
            this.FeeExtcredits = 10L;
            this.FeeExtcreditsType = 1;
            this.PlayNum1 = 2;
            this.PlayNum2 = 6;
            this.Timeout = 60;
            this.MinCard = 1;
            this.BeginMsg = "";
            this.JoinMsg = "";
            this.EndMsg = "";
            this.Rule = "";
            // Repeat starts as true.
            this.Repeat = true;
        }

        /// <summary>
        /// Pass-through property: zero or negative amounts are stored unchanged.
        /// </summary>
        public long BeginExtcredits
        {
            get
            {
                return this._beginExtcredits;
            }
            set
            {
                this._beginExtcredits = value;
            }
        }

        public int BeginExtcreditsType
        {
            get
            {
                return this._beginExtcreditsType;
            }
            set
            {
                this._beginExtcreditsType = value;
            }
        }

        public long FeeExtcredits
        {
            get
            {
                return this._feeExtcredits;
            }
            set
            {
                this._feeExtcredits = value;
            }
        }

        public int FeeExtcreditsType
        {
            get
            {
                return this._feeExtcreditsType;
            }
            set
            {
                this._feeExtcreditsType = value;
            }
        }

        public int PlayNum1
        {
            get
            {
                return this._playNum1;
            }
            set
            {
                this._playNum1 = value;
            }
        }

        public int PlayNum2
        {
            get
            {
                return this._playNum2;
            }
            set
            {
                this._playNum2 = value;
            }
        }

        public int Timeout
        {
            get
            {
                return this._timeout;
            }
            set
            {
                this._timeout = value;
            }
        }

        public string BeginMsg
        {
            get
            {
                return this._beginMsg;
            }
            set
            {
                this._beginMsg = value;
            }
        }

        public string JoinMsg
        {
            get
            {
                return this._joinMsg;
            }
            set
            {
                this._joinMsg = value;
            }
        }

        public string EndMsg
        {
            get
            {
                return this._endMsg;
            }
            set
            {
                this._endMsg = value;
            }
        }

        public string Rule
        {
            get
            {
                return this._rule;
            }
            set
            {
                this._rule = value;
            }
        }

        public int MinCard
        {
            get
            {
                return this._minCard;
            }
            set
            {
                this._minCard = value;
            }
        }

        public bool Repeat
        {
            get
            {
                return this._repeat;
            }
            set
            {
                this._repeat = value;
            }
        }

        /// <summary>
        /// MinRate defaults to 1 and, like the other settings, accepts any int.
        /// </summary>
        public int MinRate
        {
            get
            {
                return this._minRate;
            }
            set
            {
                this._minRate = value;
            }
        }
    }
}
