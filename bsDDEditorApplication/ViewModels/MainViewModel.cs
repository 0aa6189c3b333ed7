using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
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
        private static readonly HttpClient s_httpClient = new HttpClient();
        private Dictionary<string, string> _classUris;
        private string _projectFolder;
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
        #endregion

        /// <summary>
        /// Reads the dictionary URL from the config file and loads its class names.
        /// </summary>
        public void Initialize()
        {
            var uri = ConfigurationManager.AppSettings[k_dictionary_uri_key];
            if (string.IsNullOrEmpty(uri))
            {
                throw new InvalidOperationException("Dictionary service URL not found: please contact the provider.");
            }

            DictionaryURI = uri;
            LoadClassNames();
        }

        public void SetConfiguration(string uri, bool saveInTheConfigFile)
        {
            DictionaryURI = uri;

            if (saveInTheConfigFile)
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                config.AppSettings.Settings.Remove(k_dictionary_uri_key);
                config.AppSettings.Settings.Add(k_dictionary_uri_key, uri);
                config.Save(ConfigurationSaveMode.Modified);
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
            OpenProject(Path.GetDirectoryName(Path.GetFullPath(fileName)));
        }

        public void OnDeleteEntity()
        {
            var entity = SelectedEntityOrThrow();

            File.Delete(entity.File);
            Entities.Remove(entity);
            SelectedEntity = null;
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
            LoadEntities();
        }

        private void LoadEntities()
        {
            Entities.Clear();
            SelectedEntity = null;

            foreach (var (folder, type) in new[] { (PsetFolder, WizardViewModel.Filter.Pset), (QsetFolder, WizardViewModel.Filter.Qset) })
            {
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
            ClassNames = null;
            _classUris = GetClassUrisAsync().GetAwaiter().GetResult();
            ClassNames = _classUris.Keys.ToList();
        }

        #region bSDD
        private async Task<Dictionary<string, string>> GetClassUrisAsync()
        {
            var classList = await GetAsync<BsddClassList>(DictionaryURI).ConfigureAwait(false);

            return classList.Classes.DistinctBy(c => c.Name).ToDictionary(c => c.Name, c => c.Uri);
        }

        private static async Task<T> GetAsync<T>(string url)
        {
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
        }
        #endregion
    }
}
