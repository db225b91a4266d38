/*
 * Backs a dialog for creating or editing a single direct-debit mandate. It copies the mandate's
 * fields into bindable properties, applies field rules as the user edits, and writes the values
 * back to the same mandate item on Save. The constructor snapshots the given mandate list and
 * builds the combo-box sources from the enum descriptions. Initialize must then be called: it
 * loads defaults for ADD, or the stored values for UNCHANGED and MODIFY, and sets which fields are
 * enabled. Validation runs through the IDataErrorInfo indexer, which records failures in an error
 * dictionary that drives Error and SaveButtonEnabled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;

namespace Lannetra.Common.Sepa.DirectDebit.View.MandateAdminViewModel
{
    public class EditDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        #region private fields

        /// <summary>
        /// Copy of the mandates passed to the constructor, filled once and never updated
        /// afterwards. Number suggestion and the duplicate check use it alongside the database
        /// lookup.
        /// </summary>
        private readonly IList<IMandateItem> _appMandateList = new List<IMandateItem>();
        private readonly IBusinessLogic _businessLogic;
        private readonly IMandateItem _mandateItem;
        private readonly IContactItem _contactItem;
        /// <summary>
        /// Current error message per property name. Only the indexer adds or removes entries, and
        /// any entry left here makes Error non-empty and disables saving.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _errors = new ConcurrentDictionary<string, string>();
        private int _mandateSepaTypeSelectedValue;
        private int _mandateStateSelectedValue;
        private int _mandatePeriodicitySelectedValue;
        /// <summary>
        /// The dates are held as object so that null can mean "no date". Save unboxes any non-null
        /// value as DateTime, so only DateTime or null may be assigned.
        /// </summary>
        private object _validUntil;
        private object _created;
        private object _firstUse;
        private object _expiration;
        private object _revoked;
        private object _reception;
        private bool _mandateSepaTypeEnabled;
        private bool _mandatePeriodicityEnabled;
        private bool _mandateNumberEnabled;
        private bool _receptionEnabled;
        private bool _revokedEnabled;
        /// <summary>
        /// Set by OnPropertyChanged for every notified property except SaveButtonEnabled, and
        /// cleared at the end of Initialize.
        /// </summary>
        private bool _dataChanged;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a <see cref="EditDialogViewModel"/> from :
        /// </summary>
        /// <param name="mandateItem">Current mandate item to be edited</param>
        /// <param name="contactItem">Contact item containing mandate informations</param>
        /// <param name="mandateList">Already containing mandates</param>
        /// <exception cref="ArgumentNullException"></exception>
        public EditDialogViewModel(ref IMandateItem mandateItem, IContactItem contactItem, IMandateList mandateList, IBusinessLogic businessLogic)
        {
            // mandateList is deliberately not checked; a null list just leaves the internal copy
            // empty. The ref parameter is only read, and the field keeps the same item reference,
            // so Save changes the caller's object.
            if (mandateItem == null) throw new ArgumentNullException("mandateItem");
            if (contactItem == null) throw new ArgumentNullException("contactItem");
            if (businessLogic == null) throw new ArgumentNullException("businessLogic");

            _mandateItem = mandateItem;
            _contactItem = contactItem;
            _businessLogic = businessLogic;

            // The enum sources are built here, so the dialog's lists have items before Initialize
            // selects values in them.
            FillInternalAppMandateList(mandateList);
            FillEnumsSource();
        }

        #endregion

        #region public IDataErrorInfo implementation

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Only MandateNumber, FirstUse and Expiration are validated; every other property
                // name returns null, which also clears any stale entry for it.
                string result = null;

                switch (columnName)
                {
                    case "MandateNumber":
                        // The number is checked only while adding, because Initialize disables
                        // number editing for existing mandates.
                        if (_mandateItem.ItemEditState == ItemEditState.ADD && !IsValidMandateNumber(MandateNumber))
                        {
                            result = "Die Mandatsnummer existiert bereits oder ist ungültig!";
                        }
                        break;

                    case "FirstUse":
                    case "Expiration":
                        if (!FirstUseAndExpirationOrderRule())
                        {
                            result = "Das Datum der 'Ersten Verwendung' kann nicht nach dem Datum von 'Verwendbar bis' liegen!";
                        }
                        else
                        {
                            string partnerOutput;
                            // When the order is fine, the other date's error is cleared too. For
                            // example, if FirstUse was flagged and the user then moves Expiration
                            // later, validating Expiration also removes the FirstUse entry.
                            _errors.TryRemove(columnName == "FirstUse" ? "Expiration" : "FirstUse", out partnerOutput);
                        }
                        break;
                }

                if (result == null)
                {
                    string removeOutput;
                    _errors.TryRemove(columnName, out removeOutput);
                }
                else
                {
                    _errors[columnName] = result;
                }
                // Raised after every validation so the button state follows the updated
                // dictionary; the OnPropertyChanged override does not count this as a data change.
                OnPropertyChanged("SaveButtonEnabled");

                return result;
            }
        }

        /// <summary>
        /// Gets a message that describes any validation errors for this object.
        /// </summary>
        public string Error
        {
            get
            {
                // Callers only test this for emptiness; the text itself carries no detail about
                // which field failed.
                if (_errors.IsEmpty) return string.Empty;
                return "It has errors";
            }
        }

        #endregion

        #region public properties

        public ObservableCollection<EnumWrapper> MandateSepaTypes { get; private set; }
        public ObservableCollection<EnumWrapper> MandateStates { get; private set; }
        public ObservableCollection<EnumWrapper> MandatePeriodicities { get; private set; }

        public int MandateSepaTypeSelectedValue
        {
            get { return _mandateSepaTypeSelectedValue; }
            set
            {
                _mandateSepaTypeSelectedValue = value;
                OnPropertyChanged("MandateSepaTypeSelectedValue");
            }
        }

        /// <summary>
        /// Changing the state applies the three field rules before notifying. For example,
        /// switching to VALID fills a missing ValidUntil with today plus three years and a missing
        /// Reception with today, enables Reception and disables Revoked.
        /// </summary>
        public int MandateStateSelectedValue
        {
            get { return _mandateStateSelectedValue; }
            set
            {
                _mandateStateSelectedValue = value;

                ValidUntilFieldRule(value);
                ReceptionFieldRule(value);
                RevokedFieldRule(value);

                OnPropertyChanged("MandateStateSelectedValue");
            }
        }

        public int MandatePeriodicitySelectedValue
        {
            get { return _mandatePeriodicitySelectedValue; }
            set
            {
                _mandatePeriodicitySelectedValue = value;
                OnPropertyChanged("MandatePeriodicitySelectedValue");
            }
        }

        public object Created
        {
            get { return _created; }
            set
            {
                _created = value;
                OnPropertyChanged("Created");
            }
        }

        public object ValidUntil
        {
            get { return _validUntil; }
            set
            {
                _validUntil = value;
                OnPropertyChanged("ValidUntil");
            }
        }

        public object FirstUse
        {
            get { return _firstUse; }
            set
            {
                _firstUse = value;
                OnPropertyChanged("FirstUse");
            }
        }

        public object Expiration
        {
            get { return _expiration; }
            set
            {
                _expiration = value;
                OnPropertyChanged("Expiration");
            }
        }

        public object Revoked
        {
            get { return _revoked; }
            set
            {
                _revoked = value;
                OnPropertyChanged("Revoked");
            }
        }

        public object Reception
        {
            get { return _reception; }
            set
            {
                _reception = value;
                OnPropertyChanged("Reception");
            }
        }

        /// <summary>
        /// Plain auto-property: assigning it raises no PropertyChanged and does not set the changed
        /// flag.
        /// </summary>
        public string MandateNumber { get; set; }

        /// <summary>
        /// True only while the error dictionary is empty.
        /// </summary>
        public bool SaveButtonEnabled { get { return string.IsNullOrEmpty(Error); } }

        public bool MandateSepaTypeEnabled
        {
            get { return _mandateSepaTypeEnabled; }
            set
            {
                _mandateSepaTypeEnabled = value;
                OnPropertyChanged("MandateSepaTypeEnabled");
            }
        }

        public bool MandatePeriodicityEnabled
        {
            get { return _mandatePeriodicityEnabled; }
            set
            {
                _mandatePeriodicityEnabled = value;
                OnPropertyChanged("MandatePeriodicityEnabled");
            }
        }

        public bool MandateNumberEnabled
        {
            get { return _mandateNumberEnabled; }
            set
            {
                _mandateNumberEnabled = value;
                OnPropertyChanged("MandateNumberEnabled");
            }
        }

        public bool ReceptionEnabled
        {
            get { return _receptionEnabled; }
            set
            {
                _receptionEnabled = value;
                OnPropertyChanged("ReceptionEnabled");
            }
        }

        public bool RevokedEnabled
        {
            get { return _revokedEnabled; }
            set
            {
                _revokedEnabled = value;
                OnPropertyChanged("RevokedEnabled");
            }
        }

        public ItemEditState EditState
        {
            get { return _mandateItem.ItemEditState; }
        }

        /// <summary>
        /// Gets if mandate data were changed on user.
        /// Depends on OnPropertyChanged event
        /// </summary>
        public bool WereDataChanged
        {
            // Becomes true on the first notified property change after Initialize.
            get { return _dataChanged; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Reception and Revoked start disabled; the state assignment inside the fill methods then
        /// enables them according to the loaded state.
        /// </summary>
        public void Initialize()
        {
            ReceptionEnabled = false;
            RevokedEnabled = false;

            switch (_mandateItem.ItemEditState)
            {
                case ItemEditState.ADD:
                    FillModelFromMandateDefaults();
                    MandateSepaTypeEnabled = true;
                    MandateNumberEnabled = true;
                    MandatePeriodicityEnabled = true;
                    break;

                case ItemEditState.UNCHANGED:
                case ItemEditState.MODIFY:
                    FillModelFromMandateReceived();
                    MandateSepaTypeEnabled = false;
                    MandateNumberEnabled = false;
                    MandatePeriodicityEnabled = false;
                    break;

                default:
                    // Any edit state other than ADD, UNCHANGED or MODIFY is rejected.
                    throw new InvalidEnumArgumentException(
                        string.Format(CultureInfo.InvariantCulture,
                            "Invalid value for ItemEditState enum!"));
            }

            // Reset last, because every property assignment above raises notifications that set
            // the flag.
            _dataChanged = false;
        }

        public void Save()
        {
            // An unchanged item is marked MODIFY once saved; ADD items keep their state.
            if (_mandateItem.ItemEditState == ItemEditState.UNCHANGED)
            {
                _mandateItem.ItemEditState = ItemEditState.MODIFY;
            }

            // Created is written only when present, so a cleared Created keeps the item's previous
            // value, while the other dates below are stored as DateTime.MinValue when empty.
            if (Created != null)
            {
                _mandateItem.Created = (DateTime) Created;
            }

            _mandateItem.FirstUse = FirstUse != null ? (DateTime) FirstUse : DateTime.MinValue;
            _mandateItem.Expiration = Expiration != null ? (DateTime) Expiration : DateTime.MinValue;
            _mandateItem.Reception = Reception != null ? (DateTime) Reception : DateTime.MinValue;
            _mandateItem.Revoked = Revoked != null ? (DateTime) Revoked : DateTime.MinValue;
            _mandateItem.ValidUntil = ValidUntil != null ? (DateTime) ValidUntil : DateTime.MinValue;
            // Save does not consult the error dictionary itself; disabling the button through
            // SaveButtonEnabled is what keeps invalid data from being saved.
            _mandateItem.Number = MandateNumber;
            _mandateItem.Recurrent = MandatePeriodicitySelectedValue;
            _mandateItem.State = (MandateState) MandateStateSelectedValue;
            _mandateItem.Type = (MandateSepaType) MandateSepaTypeSelectedValue;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // Empty or whitespace names are dropped without notification or change tracking.
            if (String.IsNullOrWhiteSpace(propertyName)) return;

            if (!propertyName.Equals("SaveButtonEnabled"))
                _dataChanged = true;

            base.OnPropertyChanged(propertyName);
        }

        #endregion

        #region private methods

        private void FillInternalAppMandateList(IMandateList mandateList)
        {
            // With no list, duplicates are only checked against the database.
            if (mandateList == null) return;

            for (int i = 0; i < mandateList.Count; i++)
            {
                _appMandateList.Add(mandateList.Item(i));
            }
        }

        private void FillEnumsSource()
        {
            MandateSepaTypes =
                new ObservableCollection<EnumWrapper>(GetEnumWrapperInfo(typeof (MandateSepaType)));
            MandateStates = new ObservableCollection<EnumWrapper>(GetEnumWrapperInfo(typeof (MandateState)));
            MandatePeriodicities =
                new ObservableCollection<EnumWrapper>(GetEnumWrapperInfo(typeof (MandatePeriodicity)));
        }

        private void FillModelFromMandateReceived()
        {
            // Dates that the business rules treat as ignorable are shown as empty (null) rather
            // than as their stored value.
            Created = MandateBusinessRules.IsIgnorableDate(_mandateItem.Created) ? null : (object) _mandateItem.Created;

            FirstUse = MandateBusinessRules.IsIgnorableDate(_mandateItem.FirstUse)
                ? null
                : (object) _mandateItem.FirstUse;
            Expiration = MandateBusinessRules.IsIgnorableDate(_mandateItem.Expiration)
                ? null
                : (object) _mandateItem.Expiration;
            ValidUntil = MandateBusinessRules.IsIgnorableDate(_mandateItem.ValidUntil)
                ? null
                : (object) _mandateItem.ValidUntil;
            Reception = MandateBusinessRules.IsIgnorableDate(_mandateItem.Reception)
                ? null
                : (object) _mandateItem.Reception;
            Revoked = MandateBusinessRules.IsIgnorableDate(_mandateItem.Revoked) ? null : (object) _mandateItem.Revoked;

            MandateNumber = _mandateItem.Number;
            MandatePeriodicitySelectedValue = _mandateItem.Recurrent;
            // The state is assigned after the dates, so its field rules only fill in dates that
            // are still missing and do not overwrite loaded ones.
            MandateStateSelectedValue = (int) _mandateItem.State;
            MandateSepaTypeSelectedValue = (int) _mandateItem.Type;
        }

        private void FillModelFromMandateDefaults()
        {
            MandateSepaTypeSelectedValue = 0;
            MandatePeriodicitySelectedValue = 1;
            MandateStateSelectedValue = 0;
            // Only the date part of the current time is used, for example 14:30 on a given day
            // becomes midnight of that day.
            Created = DateTime.Now.Date;

            // If the mandate item is for creation mode, then load the suggested mandate number
            MandateNumber = SuggestMandateNumber();
        }

        /// <summary>
        /// Suggests a number from the in-memory list first. If the result already exists in the
        /// database or is blank, it loads all mandates from the database and asks once more, then
        /// returns that second result without checking it again.
        /// </summary>
        private string SuggestMandateNumber()
        {
            // Suggest a unique mandate number.
            string suggestedmandateNumber = MandateBusinessRules.SuggestMandateNumber(_contactItem, _appMandateList);

            // If the mandatenumber is empty or does not otherwise work, do the whole thing with db read
            if (_businessLogic.DataAccess.MandateNumberExist(suggestedmandateNumber) ||
                string.IsNullOrWhiteSpace(suggestedmandateNumber))
            {
                IList<IMandateItem> allMandates = new List<IMandateItem>();
                IMandateList dbMandates = _businessLogic.DataAccess.LoadAllMandateData();
                for (int i = 0; i < dbMandates.Count; i++)
                {
                    allMandates.Add(dbMandates.Item(i));
                }

                suggestedmandateNumber = MandateBusinessRules.SuggestMandateNumber(_contactItem, allMandates);
            }

            return suggestedmandateNumber;
        }

        /// <summary>
        /// Turns an enum into value and label pairs. Each value is unboxed as int, so only
        /// int-backed enums work. The label is the member name unless a non-empty
        /// DescriptionAttribute exists, in which case it is the text before the first '|'; for
        /// example, "Aktiv|Active" gives "Aktiv".
        /// </summary>
        private static List<EnumWrapper> GetEnumWrapperInfo(Type enumType)
        {
            var result = new List<EnumWrapper>();

            foreach (int value in Enum.GetValues(enumType))
            {
                var eValue = (Enum.GetName(enumType, value));
                var description = eValue;
                FieldInfo field = enumType.GetField(eValue);

                var attributes = (DescriptionAttribute[]) field.GetCustomAttributes(typeof (DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    var fieldDescription = attributes[0].Description;
                    if (!string.IsNullOrEmpty(fieldDescription))
                    {
                        char[] separator = "|".ToCharArray();
                        string[] descriptionSplit = fieldDescription.Split(separator);
                        description = descriptionSplit[0];
                    }
                }

                result.Add(new EnumWrapper(value, description));
            }

            return result;
        }

        /// <summary>
        /// The checks short-circuit: the format rule runs first, then the in-memory list, and the
        /// database is queried only when both earlier checks pass. Comparison is exact,
        /// case-sensitive string equality.
        /// </summary>
        private bool IsValidMandateNumber(string mandateNumber)
        {
            return MandateBusinessRules.ValidateMandateNumber(mandateNumber) &&
                   _appMandateList.Count(mandateItem => mandateItem.Number == mandateNumber) == 0 &&
                   !_businessLogic.DataAccess.MandateNumberExist(mandateNumber);
        }

        private void ValidUntilFieldRule(int mandateStateValue)
        {
            var mandateState = (MandateState) mandateStateValue;

            // Only VALID supplies a default; every other state leaves ValidUntil unchanged.
            switch (mandateState)
            {
                case MandateState.VALID:
                    ValidUntil = ValidUntil ?? DateTime.Now.Date.AddYears(3);
                    break;
            }
        }

        private void ReceptionFieldRule(int mandateStateValue)
        {
            // Reception is editable only for VALID. INVALID clears it, and other states keep its
            // value but disable it.
            ReceptionEnabled = mandateStateValue == (int) MandateState.VALID;

            switch ((MandateState) mandateStateValue)
            {
                case MandateState.INVALID:
                    Reception = null;
                    break;

                case MandateState.VALID:
                    Reception = Reception ?? DateTime.Now.Date;
                    break;
            }
        }

        private void RevokedFieldRule(int mandateStateValue)
        {
            // Revoked is editable only for REVOKED; leaving that state disables the field but
            // keeps its value.
            RevokedEnabled = mandateStateValue == (int) MandateState.REVOKED;
        }

        private bool FirstUseAndExpirationOrderRule()
        {
            // A missing date always passes. Otherwise FirstUse must not be after Expiration, so
            // equal dates pass, while FirstUse on the 10th with Expiration on the 9th fails.
            if (FirstUse == null || Expiration == null) return true;

            return (DateTime) FirstUse <= (DateTime) Expiration;
        }

        #endregion
    }
}
