/*
 * Keeps the open project and the classes of one bSDD dictionary for the main window, and turns
 * wizard results into entity JSON files. Initialize or SetConfiguration sets DictionaryURI and
 * fetches the class list synchronously into ClassNames and a name-to-URI map. OnNewProject and
 * OnOpenProject set the project folder and list the .json files of its Pset and Qset folders as
 * Entities. A new entity needs NewEntityAsync before GetNewWizardViewModel, and an existing one
 * needs OpenEntityAsync before GetOpenWizardViewModel, because each await stores the fetched class
 * in fields that the next call reads. AskConfirm and OnFinish share EntityFilesOf, so the check
 * covers exactly the files that get written.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace RaldaDor.bsDDEditorApplication.ViewModels
{
    public class MainViewModel
    {
        #region const
        private const string k_dictionary_uri_key = "DictionaryURI";
        private const string k_entity_file_extension = ".json";
        #endregion

        #region fields
        /// <summary>
        /// One client is shared by every instance and every request.
        /// </summary>
        private static readonly HttpClient s_httpClient = new HttpClient();
        /// <summary>
        /// Only for writing; OpenEntityAsync reads with default options, which match the record's
        /// property names as written.
        /// </summary>
        private static readonly JsonSerializerOptions s_entityFileOptions = new JsonSerializerOptions { WriteIndented = true };
        /// <summary>
        /// Class name to class URI, filled by LoadClassNames; NewEntityAsync indexes it, so a name
        /// absent from the list throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> _classUris;
        /// <summary>
        /// Null until a project is opened; NewEntityAsync checks it, and entity paths are built on
        /// it.
        /// </summary>
        private string _projectFolder;
        /// <summary>
        /// Last class fetched by NewEntityAsync or OpenEntityAsync, read by the two
        /// Get...WizardViewModel methods.
        /// </summary>
        private BsddClass _bsddClass;
        /// <summary>
        /// Set together with _openedEntityFile only by OpenEntityAsync, once its fetch has
        /// succeeded.
        /// </summary>
        private EntityInfo _openedEntity;
        private EntityFile _openedEntityFile;
        #endregion

        #region property
        public string PsetFolder { get; } = "Pset";

        public string QsetFolder { get; } = "Qset";

        /// <summary>
        /// Extension of the project file, without the leading dot.
        /// </summary>
        public string PrjFileExtension { get; } = "bsddprj";

        public string PrjFileContent { get; } = "Project file of the bSDD entity editor.";

        /// <summary>
        /// URL of the bSDD service's class list of one dictionary.
        /// </summary>
        public string DictionaryURI { get; private set; }

        /// <summary>
        /// Names of the dictionary's classes: null until loaded, and after a failed load.
        /// </summary>
        public List<string> ClassNames { get; private set; }

        public ObservableCollection<EntityInfo> Entities { get; } = new ObservableCollection<EntityInfo>();

        public EntityInfo SelectedEntity { get; set; }

        /// <summary>
        /// Pairs each folder with its kind; the Pset-then-Qset order fixes the order of Entities
        /// and of the files written.
        /// </summary>
        private (string Folder, WizardViewModel.Filter Kind)[] Kinds => new[] { (PsetFolder, WizardViewModel.Filter.Pset), (QsetFolder, WizardViewModel.Filter.Qset) };
        #endregion

        /// <summary>
        /// Reads the dictionary URL from the config file and loads its class names.
        /// </summary>
        public void Initialize()
        {
            var uri = ConfigurationManager.AppSettings[k_dictionary_uri_key];
            // A missing key and an empty value are both refused before LoadClassNames, so
            // ClassNames stays null.
            if (string.IsNullOrEmpty(uri))
            {
                throw new InvalidOperationException("Dictionary service URL not found: please contact the provider.");
            }

            DictionaryURI = uri;
            LoadClassNames();
        }

        public void SetConfiguration(string uri, bool saveInTheConfigFile)
        {
            // Set before saving and loading, so the new URL stays even when the load below throws.
            DictionaryURI = uri;

            if (saveInTheConfigFile)
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Remove then Add replaces any earlier value under the key.
                config.AppSettings.Settings.Remove(k_dictionary_uri_key);
                config.AppSettings.Settings.Add(k_dictionary_uri_key, uri);
                config.Save(ConfigurationSaveMode.Modified);
                // Without the refresh, later AppSettings reads would return the cached old value.
                ConfigurationManager.RefreshSection("appSettings");
            }

            LoadClassNames();
        }

        /// <summary>
        /// The project folder location/prjName has just been created by the view.
        /// </summary>
        public void OnNewProject(string location, string prjName)
        {
            OpenProject(Path.Combine(location, prjName));
        }

        public void OnOpenProject(string fileName)
        {
            // The project file lies in the project folder; GetFullPath gives a bare file name a
            // directory to return.
            OpenProject(Path.GetDirectoryName(Path.GetFullPath(fileName)));
        }

        public void OnDeleteEntity()
        {
            var entity = SelectedEntityOrThrow();

            // The file goes first, so if Delete throws, the list still shows the entity.
            File.Delete(entity.File);
            Entities.Remove(entity);
            // Clearing the selection makes a second call throw "No entity selected.".
            SelectedEntity = null;
        }

        /// <summary>
        /// Gets the class from bSDD, with its properties, and keeps it for GetNewWizardViewModel.
        /// </summary>
        public async Task NewEntityAsync(string className)
        {
            // Checked before any request, so no project means no network call.
            if (_projectFolder == null)
            {
                throw new InvalidOperationException("No project is open.");
            }

            _bsddClass = await GetClassAsync(_classUris[className]).ConfigureAwait(false);
        }

        public WizardViewModel GetNewWizardViewModel(WizardViewModel.Filter filter)
        {
            // The filter limits the offered sets; Undefined offers sets of both kinds.
            return new WizardViewModel(_bsddClass.Name, _bsddClass.Uri, filter, PropertySetsOf(_bsddClass));
        }

        /// <summary>
        /// Reads the selected entity's file and gets its class from bSDD again, for
        /// GetOpenWizardViewModel.
        /// </summary>
        public async Task OpenEntityAsync()
        {
            var entity = SelectedEntityOrThrow();
            var entityFile = JsonSerializer.Deserialize<EntityFile>(File.ReadAllText(entity.File));

            // The fields below change only if this fetch succeeds, so a failed fetch leaves the
            // previously opened entity in place.
            _bsddClass = await GetClassAsync(entityFile.ClassUri).ConfigureAwait(false);
            _openedEntity = entity;
            _openedEntityFile = entityFile;
        }

        /// <summary>
        /// The saved property sets, matched by name among the class's current ones, are added
        /// with their saved properties selected.
        /// </summary>
        public WizardViewModel GetOpenWizardViewModel()
        {
            // The entity's own type is the filter, so only sets of that kind are offered and only
            // that kind's file is rewritten.
            var wizardViewModel = new WizardViewModel(_bsddClass.Name, _bsddClass.Uri, _openedEntity.EntityType, PropertySetsOf(_bsddClass));

            foreach (var saved in _openedEntityFile.PropertySets)
            {
                // A saved set missing from the class's current sets is dropped.
                var propertySet = wizardViewModel.PropertySets.FirstOrDefault(s => s.Name == saved.Name);
                if (propertySet != null)
                {
                    // Saved property names that the class no longer has are dropped as well.
                    propertySet.Properties.ForEach(p => p.IsSelected = saved.Properties.Contains(p.Name));
                    wizardViewModel.AddPropertySet(propertySet);
                }
            }

            return wizardViewModel;
        }

        /// <summary>
        /// True when a file that OnFinish would write exists already.
        /// </summary>
        public bool AskConfirm(WizardViewModel wizardViewModel)
        {
            return EntityFilesOf(wizardViewModel).Any(f => File.Exists(f.File));
        }

        public void OnFinish(WizardViewModel wizardViewModel)
        {
            // Existing files are overwritten.
            foreach (var (file, content) in EntityFilesOf(wizardViewModel))
            {
                File.WriteAllText(file, JsonSerializer.Serialize(content, s_entityFileOptions));
            }

            // Relists the project so that new files appear; this also clears the selection.
            LoadEntities();
        }

        /// <summary>
        /// One file for each kind that the wizard's filter admits, with the added sets of that
        /// kind and their selected properties: written when it gets a set, or always when the
        /// filter names that kind (an opened entity).
        /// </summary>
        private IEnumerable<(string File, EntityFile Content)> EntityFilesOf(WizardViewModel wizardViewModel)
        {
            var filter = wizardViewModel.PropertySetFilter;

            // Example: with filter Undefined and only Pset_WallCommon added, the Pset kind gets
            // one set and its file is written, while Qset gets none and is skipped.
            foreach (var (folder, kind) in Kinds.Where(k => filter == WizardViewModel.Filter.Undefined || filter == k.Kind))
            {
                var propertySets = wizardViewModel.PropertySetsAdded
                    .Where(s => WizardViewModel.KindOf(s.Name) == kind)
                    .Select(s => new EntityPropertySet(s.Name, s.Properties.Where(p => p.IsSelected).Select(p => p.Name).ToList()))
                    .ToList();

                // With filter Pset (an opened entity), the Pset file is written even when every
                // set was removed, with an empty PropertySets list.
                if (propertySets.Count > 0 || filter == kind)
                {
                    yield return (Path.Combine(_projectFolder, folder, wizardViewModel.ClassName + k_entity_file_extension),
                        new EntityFile(wizardViewModel.ClassName, wizardViewModel.ClassUri, propertySets));
                }
            }
        }

        private static IEnumerable<PropertySetItem> PropertySetsOf(BsddClass bsddClass)
        {
            // Null ClassProperties gives a wizard with no sets; GroupBy keeps the order in which
            // set names first appear.
            return (bsddClass.ClassProperties ?? new List<BsddClassProperty>())
                .GroupBy(p => p.PropertySet)
                .Select(g => new PropertySetItem
                {
                    Name = g.Key,
                    Properties = g.Select(p => new PropertyItem { Name = p.Name, Definition = p.Definition }).ToList()
                });
        }

        private EntityInfo SelectedEntityOrThrow()
        {
            if (SelectedEntity == null)
            {
                throw new InvalidOperationException("No entity selected.");
            }

            return SelectedEntity;
        }

        private void OpenProject(string projectFolder)
        {
            _projectFolder = projectFolder;
            // Directory.GetFiles throws if the Pset or Qset folder is missing, and _projectFolder
            // is already changed by then.
            LoadEntities();
        }

        private void LoadEntities()
        {
            Entities.Clear();
            SelectedEntity = null;

            foreach (var (folder, type) in Kinds)
            {
                // Only .json files count, so other files in these folders are not listed.
                foreach (var file in Directory.GetFiles(Path.Combine(_projectFolder, folder), "*" + k_entity_file_extension))
                {
                    Entities.Add(new EntityInfo { Name = Path.GetFileNameWithoutExtension(file), EntityType = type, File = file });
                }
            }
        }

        /// <summary>
        /// Called on the UI thread, hence the blocking wait and ConfigureAwait(false) in the
        /// calls below it.
        /// </summary>
        private void LoadClassNames()
        {
            // Cleared first so that a failed load leaves null, not the old list.
            ClassNames = null;
            // GetResult rethrows the original exception, such as HttpRequestException, not an
            // AggregateException.
            _classUris = GetClassUrisAsync().GetAwaiter().GetResult();
            ClassNames = _classUris.Keys.ToList();
        }

        #region bSDD
        private async Task<Dictionary<string, string>> GetClassUrisAsync()
        {
            // DictionaryURI is the full class-list URL, including its query.
            var classList = await GetAsync<BsddClassList>(DictionaryURI).ConfigureAwait(false);

            // DistinctBy keeps the first class of each name, so ToDictionary meets no duplicate
            // key and ClassNames follows the served order.
            return classList.Classes.DistinctBy(c => c.Name).ToDictionary(c => c.Name, c => c.Uri);
        }

        private async Task<BsddClass> GetClassAsync(string classUri)
        {
            var url = new Uri(DictionaryURI).GetLeftPart(UriPartial.Authority)
                + "/api/Class/v1?Uri=" + Uri.EscapeDataString(classUri) + "&IncludeClassProperties=true";

            return await GetAsync<BsddClass>(url).ConfigureAwait(false);
        }

        private static async Task<T> GetAsync<T>(string url)
        {
            // GetFromJsonAsync reads with web defaults, so names match case-insensitively, and it
            // throws HttpRequestException on a non-success status.
            return await s_httpClient.GetFromJsonAsync<T>(url).ConfigureAwait(false);
        }

        private class BsddClassList
        {
            public List<BsddClass> Classes { get; set; }
        }

        private class BsddClass
        {
            public string Name { get; set; }
            public string Uri { get; set; }
            public List<BsddClassProperty> ClassProperties { get; set; }
        }

        private class BsddClassProperty
        {
            public string Name { get; set; }
            public string PropertySet { get; set; }
            public string Definition { get; set; }
        }
        #endregion

        #region entity file
        /// <summary>
        /// Serialized as ClassName, ClassUri and PropertySets, in this order.
        /// </summary>
        private record EntityFile(string ClassName, string ClassUri, List<EntityPropertySet> PropertySets);

        private record EntityPropertySet(string Name, List<string> Properties);
        #endregion
    }
}
