/*
 * Keeps an editable copy of the project details (name, location, description, version, date,
 * author) and the cluster type for the onboarding screens, apart from the project model held by
 * LAC. The constructor fills the copy from the project model. It subscribes to changes there, to
 * the stack-type view model, to the options model and to LAC's InitializeProjectDetails event.
 * CopyIn reloads the copy and cluster type, and CopyOut writes back only the properties that
 * differ and then calls DataChanged. Edits made through the properties also set
 * stackTypeVM.IsPropertyChanged, except in modal-dialog mode or, for name and date, when the
 * matching auto-save option is on.
 */
using System;
using System.Linq.Expressions;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public class OnboardingVM: BaseVM
    {
        private LAC _lac = null;
        private ProjectModel _projectModel = null;
        /// <summary>
        /// Working copy that every project-detail property reads and writes; nothing in it reaches
        /// _projectModel until CopyOut runs.
        /// </summary>
        private ProjectModel _localModel = new ProjectModel();

        public StackTypeVM stackTypeVM = new StackTypeVM();

        public OnboardingVM(LAC lac)
        {
            _lac = lac;
            _projectModel = lac.ProjMdl;

            // Each change on the project model is copied into the working copy by property name,
            // so a change there overwrites an unsaved local edit of the same property.
            _projectModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Lac_PropertyChanged);
            // Start the working copy equal to the project model.
            _localModel.CopyProperties(_projectModel);

            stackTypeVM.LocalStackType = lac.ArrayMdl.ClusterType;

            stackTypeVM.PropertyChanged += (o, e) =>
            {
                // ClusterType reads straight from stackTypeVM, so a stack-type change is re-raised
                // under this class's ClusterType name.
                if (e.PropertyName == PropertyHelper.GetPropertyName<StackTypeVM>(x => x.LocalStackType))
                {
                    OnPropertyChanged(PropertyHelper.GetPropertyName<OnboardingVM>(x => x.ClusterType));
                }
            };

            _lac.OptionsMdl.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == PropertyHelper.GetPropertyName<OptionsModel>(x => x.AutoSaveProjectName))
                {
                    OnPropertyChanged(PropertyHelper.GetPropertyName<OnboardingVM>(x => x.IsAutoSaveProjectNameEnabled));
                    OnPropertyChanged(PropertyHelper.GetPropertyName<OnboardingVM>(x => x.AutoSavedProjectName));
                }
                else if (e.PropertyName == PropertyHelper.GetPropertyName<OptionsModel>(x => x.AutoSaveProjectDate))
                {
                    // Toggling the auto-save date option calls SetProjectDate without isSave,
                    // which writes today's date only in LegacyDialogInitialization mode.
                    OnPropertyChanged(PropertyHelper.GetPropertyName<OnboardingVM>(x => x.IsAutoSaveProjectDateEnabled));
                    SetProjectDate();
                }
            };

            // The event's flag picks between the initialising and the saving branch of
            // InitializeProjectDetails.
            _lac.InitializeProjectDetails += InitializeProjectDetails;

            // This class's own change notifications drive the IsPropertyChanged logic in
            // OnboardingVM_PropertyChanged.
            PropertyChanged += OnboardingVM_PropertyChanged;
        }

        private OnBoardingMode _mode;
        /// <summary>
        /// Mode decides whether SetProjectDate writes anything and whether edits flag stackTypeVM;
        /// setting the same value raises nothing.
        /// </summary>
        public OnBoardingMode Mode
        {
            get => _mode;
            set { if (_mode == value) return; _mode = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Uses the current thread's culture, the same culture ToShortDateString follows when dates
        /// are written below.
        /// </summary>
        public string DatePattern => System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
        public string ProjectName
        {
            get { return _localModel.Name; }
            set
            {
                if (string.Equals(ProjectName, value, StringComparison.Ordinal)) return;
                _localModel.Name = value;
                // AutoSavedProjectName is derived from ProjectName, so its change is raised as
                // well.
                OnPropertyChanged(nameof(AutoSavedProjectName));
                OnPropertyChanged();
            }
        }

        public string Location
        {
            get { return _localModel.Location; }
            set
            {
                if (string.Equals(Location, value, StringComparison.Ordinal)) return;
                _localModel.Location = value;
                OnPropertyChanged();
            }
        }

        public string Description
        {
            get { return _localModel.Description; }
            set
            {
                if (string.Equals(Description, value, StringComparison.Ordinal)) return;
                _localModel.Description = value;
                OnPropertyChanged();
            }
        }

        public string ProjectVersionString
        {
            get { return _localModel.Version; }
            set { if (string.Equals(ProjectVersionString, value, StringComparison.Ordinal)) return; _localModel.Version = value; OnPropertyChanged(); }
        }

        public string ProjectDateString
        {
            get { return _localModel.Date; }
            set
            {
                if (string.Equals(ProjectDateString, value, StringComparison.Ordinal)) return;

                // Null becomes empty. Text that DateTime.TryParse accepts in the current culture
                // is rewritten in short date form, and text it rejects is stored as typed, so the
                // field can hold a non-date string.
                var localValue = value ?? string.Empty;
                if (!string.IsNullOrWhiteSpace(localValue))
                {
                    if (DateTime.TryParse(localValue, out DateTime tempVar))
                    {
                        localValue = tempVar.ToShortDateString();
                    }
                }
                _localModel.Date = localValue;

                OnPropertyChanged();
            }
        }

        public string ProjectAuthor
        {
            get { return _localModel.Author; }
            set { if (string.Equals(ProjectAuthor, value, StringComparison.Ordinal)) return; _localModel.Author = value; OnPropertyChanged(); }
        }

        public bool IsAutoSaveProjectNameEnabled => _lac.OptionsMdl.AutoSaveProjectName;
        /// <summary>
        /// A blank or whitespace-only name shows as "Untitled".
        /// </summary>
        public string AutoSavedProjectName => string.IsNullOrWhiteSpace(ProjectName) ? "Untitled" : ProjectName;
        public bool IsAutoSaveProjectDateEnabled => _lac.OptionsMdl.AutoSaveProjectDate;

        public ClusterType ClusterType
        {
            get { return stackTypeVM.LocalStackType; }
            // The cluster type is stored only in stackTypeVM.
            set { if (ClusterType == value) return; stackTypeVM.LocalStackType = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Discards every local edit by recopying the whole project model and sets the cluster
        /// type. It then raises change for the detail and auto-save properties so bound controls
        /// re-read them.
        /// </summary>
        public void CopyIn(ClusterType clusterType, bool intitializing=false)
        {
            _localModel.CopyProperties(_projectModel);

            stackTypeVM.LocalStackType = clusterType;

            RefreshProperties();
        }

        public void CopyOut(LAC lac)
        {
            // Only properties whose values differ between working copy and project model are
            // copied back, so unchanged project values are not rewritten; DataChanged is called
            // even when nothing differs.
            var localDirtyPropertyNames = PropertyHelper.DifferingProperties(_localModel, _projectModel);
            if (localDirtyPropertyNames.Count >= 1)
            {
                PropertyHelper.CopyPropertiesFrom(_projectModel, _localModel, localDirtyPropertyNames);
            }

            lac.DataChanged();
        }

        public void Lac_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Copies just the one property named in the event from the project model into the
            // working copy.
            PropertyHelper.CopyPropertiesFrom(_localModel, _projectModel, new System.Collections.Generic.List<string>() { e.PropertyName });
        }

        /// <summary>
        /// With intitializing true, sets the date (subject to Mode) and fills a blank author.
        /// Otherwise the call is treated as a save: the name comes from the file name and the date
        /// from today, each only if its auto-save option allows. Either way the result goes to the
        /// project model through CopyOut.
        /// </summary>
        private void InitializeProjectDetails(bool intitializing)
        {
            if (intitializing)
            {
                SetProjectDate();
                SetAuthor();
            }
            else
            {
                SetProjectName();
                SetProjectDate(true);
            }

            CopyOut(_lac);
        }

        private void SetProjectName()
        {
            // Only with the auto-save name option on; for example a file named Hall.ext sets
            // ProjectName to "Hall". AutoSavedProjectName is raised in either case.
            if (IsAutoSaveProjectNameEnabled)
            {
                var fileName = System.IO.Path.GetFileNameWithoutExtension(_lac.FileName);
                if (string.IsNullOrWhiteSpace(ProjectName) || ProjectName != fileName)
                    ProjectName = fileName;
            }

            OnPropertyChanged(PropertyHelper.GetPropertyName<OnboardingVM>(x => x.AutoSavedProjectName));
        }

        private void SetAuthor()
        {
            // Only a blank author is replaced, using the logged-on user name from
            // Environment.UserName.
            if (string.IsNullOrWhiteSpace(ProjectAuthor))
                ProjectAuthor = System.Environment.UserName;
        }

        private void SetProjectDate(bool isSave = false)
        {
            // Today's date in local time, in the current culture's short date pattern.
            var tempVar = DateTime.UtcNow;
            tempVar = tempVar.ToLocalTime();
            var strDate = tempVar.ToShortDateString();

            // File-initialization mode never touches the date. When saving, the date is set only
            // if the auto-save date option is on; otherwise only LegacyDialogInitialization mode
            // sets it.
            if (Mode == OnBoardingMode.FileInitialization)
                return;

            if (isSave)
            {
                if (IsAutoSaveProjectDateEnabled)
                    ProjectDateString = strDate;
            }
            else
            {
                if (Mode == OnBoardingMode.LegacyDialogInitialization)
                    ProjectDateString = strDate;
            }
        }

        /// <summary>
        /// Raises change for every detail and auto-save property; ClusterType is not in this list.
        /// </summary>
        private void RefreshProperties()
        {
            OnPropertyChanged(nameof(ProjectName));
            OnPropertyChanged(nameof(Location));
            OnPropertyChanged(nameof(Description));
            OnPropertyChanged(nameof(ProjectVersionString));
            OnPropertyChanged(nameof(ProjectDateString));
            OnPropertyChanged(nameof(ProjectAuthor));
            OnPropertyChanged(nameof(IsAutoSaveProjectNameEnabled));
            OnPropertyChanged(nameof(AutoSavedProjectName));
            OnPropertyChanged(nameof(IsAutoSaveProjectDateEnabled));
        }

        private bool InitializeProperty(bool intitializing, string propertyValue)
        {
            return intitializing && string.IsNullOrWhiteSpace(propertyValue);
        }

        private void OnboardingVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Outside ModalDialogInitialization, a change to location, description or author marks
            // stackTypeVM as changed. Name and date changes count only while their auto-save
            // option is off. Version and ClusterType changes never set the flag here.
            if (Mode != OnBoardingMode.ModalDialogInitialization)
            {
                switch (e.PropertyName)
                {
                    case var @case when @case == nameof(Location):
                    case var case1 when case1 == nameof(Description):
                    case var case2 when case2 == nameof(ProjectAuthor):
                        {
                            stackTypeVM.IsPropertyChanged = true;

                            break;
                        }
                    case var case3 when case3 == nameof(ProjectName):
                        {
                            if (!IsAutoSaveProjectNameEnabled)
                                stackTypeVM.IsPropertyChanged = true;

                            break;
                        }

                    case var case4 when case4 == nameof(ProjectDateString):
                        {
                            if (!IsAutoSaveProjectDateEnabled)
                                stackTypeVM.IsPropertyChanged = true;
                            break;
                        }
                }
            }
        }
    }
}
