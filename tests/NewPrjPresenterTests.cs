/*
 * Tests that NewPrjPresenter.CreateProject builds a project folder under a location, returning
 * null on success and an error message otherwise. xUnit makes a new instance per test, so each
 * test gets its own temporary folder.
 */
using System;
using System.IO;
using RaldaDor.bsDDEditorUI.Presenters;
using Xunit;

namespace RaldaDor.bsDDEditorTests
{
    public class NewPrjPresenterTests
    {
        /// <summary>
        /// The first two arguments become subfolder names, the third the project file's extension
        /// and the fourth its text.
        /// </summary>
        private readonly NewPrjPresenter _presenter = new NewPrjPresenter("Pset", "Qset", "bsddprj", "project");
        private readonly string _location = Directory.CreateTempSubdirectory("bsdd-").FullName;

        [Fact]
        public void CreateProject_makes_its_folders_and_project_file()
        {
            Assert.Null(_presenter.CreateProject(_location, "Prj"));

            Assert.True(Directory.Exists(Path.Combine(_location, "Prj", "Pset")));
            Assert.True(Directory.Exists(Path.Combine(_location, "Prj", "Qset")));
            Assert.Equal("project", File.ReadAllText(Path.Combine(_location, "Prj", "Prj.bsddprj")));
        }

        [Fact]
        public void CreateProject_refuses_empty_name_missing_location_and_existing_project()
        {
            // A whitespace-only name counts as empty.
            Assert.Equal("Enter the name, this value is mandatory", _presenter.CreateProject(_location, " "));
            Assert.Equal("Folder not found", _presenter.CreateProject(Path.Combine(_location, "missing"), "Prj"));

            // A pre-existing Prj folder triggers the refusal, and the last assert shows no project
            // file is written then.
            Directory.CreateDirectory(Path.Combine(_location, "Prj"));
            Assert.Equal("Project with this name already exist: " + Path.Combine(_location, "Prj"), _presenter.CreateProject(_location, "Prj"));
            Assert.False(File.Exists(Path.Combine(_location, "Prj", "Prj.bsddprj")));
        }
    }
}
