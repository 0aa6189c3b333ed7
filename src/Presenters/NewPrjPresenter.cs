using System;
using System.IO;
using RaldaDor.bsDDEditorUI.Properties;

namespace RaldaDor.bsDDEditorUI.Presenters
{
    /// <summary>
    /// Checks and creates a new project for NewPrjView: its folder, with the Pset and Qset
    /// folders and the project file.
    /// </summary>
    public class NewPrjPresenter
    {
        #region fields
        private readonly string _psetFolder;
        private readonly string _qsetFolder;
        private readonly string _prjFileExtension;
        private readonly string _prjFileContent;
        #endregion

        public NewPrjPresenter(string psetFolder, string qsetFolder, string prjFileExtension, string prjFileContent)
        {
            _psetFolder = psetFolder;
            _qsetFolder = qsetFolder;
            _prjFileExtension = prjFileExtension;
            _prjFileContent = prjFileContent;
        }

        /// <summary>
        /// Creates the project folder location/prjName.
        /// </summary>
        /// <returns>The message to show, or null when the project was created.</returns>
        public string CreateProject(string location, string prjName)
        {
            if (string.IsNullOrWhiteSpace(prjName))
            {
                return Resources.FieldNotEmptyErrorCaption;
            }

            if (!Directory.Exists(location))
            {
                return Resources.FolderNotFoundText;
            }

            var prjFolder = Path.Combine(location, prjName);
            if (Directory.Exists(prjFolder))
            {
                return Resources.PrjAlreadyExistText + prjFolder;
            }

            try
            {
                Directory.CreateDirectory(Path.Combine(prjFolder, _psetFolder));
                Directory.CreateDirectory(Path.Combine(prjFolder, _qsetFolder));
                File.WriteAllText(Path.Combine(prjFolder, prjName + "." + _prjFileExtension), _prjFileContent);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return Resources.ErrorPrjCrationText;
            }

            return null;
        }
    }
}
