/*
 * Holds the office chosen for a payment and copies it into five sub-fields: name, address, Tb, Osb
 * and Vsp. The controller passes each newly selected resource to ResourceChanged. An office with
 * IsIma set becomes the selection and is locked; in every other case the selection is cleared, the
 * office's ParentSynchKey is kept and the user may choose. All five sub-fields must be assigned
 * before SelectedOffice is set, because its setter writes into each of them.
 */
using System;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Ima;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    /// <summary>
    /// Поле для выбора офиса
    /// </summary>
    public class FieldSelectOffice : FieldViewModel
    {
        private FieldViewModel _officeName;
        private FieldViewModel _officeAddress;
        private FieldViewModel _tb;
        private FieldViewModel _osb;
        private FieldViewModel _vsp;
        private string _parentSynchKey;
        private Office _selectedOffice;

        public FieldViewModel OfficeName
        {
            get { return _officeName; }
            set
            {
                if (Equals(_officeName, value)) return;
                _officeName = value;
                NotifyOfPropertyChange(()=> OfficeName);
            }
        }
        public FieldViewModel OfficeAddress
        {
            get { return _officeAddress; }
            set
            {
                if (Equals(_officeAddress, value)) return;
                _officeAddress = value;
                NotifyOfPropertyChange(() => OfficeAddress);
            }
        }
        public FieldViewModel Tb
        {
            get { return _tb; }
            set
            {
                if (Equals(_tb, value)) return;
                _tb = value;
                NotifyOfPropertyChange(() => Tb);
            }
        }
        public FieldViewModel Osb
        {
            get { return _osb; }
            set
            {
                if (Equals(_osb, value)) return;
                _osb = value;
                NotifyOfPropertyChange(() => Osb);
            }
        }
        public FieldViewModel Vsp
        {
            get { return _vsp; }
            set
            {
                if (Equals(_vsp, value)) return;
                _vsp = value;
                NotifyOfPropertyChange(() => Vsp);
            }
        }
        /// <summary>
        /// возвращает ключ_синхронизации родителя в случае если выбран внешний основной
        /// </summary>
        public string ParentSynchKey
        {
            get { return _parentSynchKey; }
            set
            {
                if (string.Equals(_parentSynchKey, value)) return;
                _parentSynchKey = value;
                NotifyOfPropertyChange(() => ParentSynchKey);
            }
        }
        /// <summary>
        /// вернуть выбраный офис
        /// </summary>
        public Office SelectedOffice
        {
            get { return _selectedOffice; }
            set
            {
                // Assigning the same instance returns early, so the sub-fields are rewritten only
                // on a real change.
                if (Equals(_selectedOffice, value)) return;
                _selectedOffice = value;
                NotifyOfPropertyChange(() => SelectedOffice);
                // A null office clears all five sub-field values to null.
                OfficeName.Value = _selectedOffice?.Name;
                OfficeAddress.Value = _selectedOffice?.Address;
                Tb.Value = _selectedOffice?.Tb;
                Osb.Value = _selectedOffice?.Osb;
                Vsp.Value = _selectedOffice?.Vsp;
            }
        }

        public FieldSelectOffice()
        {
            Visible = true;
            // Starts read-only until ResourceChanged decides whether the user may pick an office.
            Editable = false;
        }
        /// <summary>
        /// Контроллер должен указать, что изменилось выбранное поле
        /// </summary>
        /// <param name="selectedResource"></param>
        public void ResourceChanged(ResourceValueItemViewModel selectedResource)
        {
            var currentOffice = selectedResource?.Office;
            // The explicit == true check sends a null resource or a null office to the else
            // branch.
            if (currentOffice?.IsIma == true)
            {
                Editable = false;
                SelectedOffice = currentOffice;
            }
            else
            {
                // With no office, this sets ParentSynchKey to null.
                ParentSynchKey = currentOffice?.ParentSynchKey;
                Editable = true;
                SelectedOffice = null;
            }
            // Raised explicitly so that bindings on EditableVisibility read it again after
            // Editable changes.
            NotifyOfPropertyChange(() => EditableVisibility);
        }
    }
}
