using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using RaldaDor.bsDDEditorApplication.ViewModels;
using Xunit;

namespace RaldaDor.bsDDEditorTests
{
    public class MainViewModelTests : IClassFixture<BsddStubFixture>
    {
        private readonly BsddStubFixture _stub;

        public MainViewModelTests(BsddStubFixture stub)
        {
            _stub = stub;
        }

        private static MainViewModel OpenProjectWithEntities(out string folder)
        {
            folder = BsddStubFixture.NewProjectFolder();
            File.WriteAllText(Path.Combine(folder, "Pset", "IfcWall.json"), "{}");
            File.WriteAllText(Path.Combine(folder, "Qset", "IfcDoor.json"), "{}");
            File.WriteAllText(Path.Combine(folder, "Qset", "notes.txt"), "");
            File.WriteAllText(Path.Combine(folder, "prj.bsddprj"), "");

            var viewModel = new MainViewModel();
            viewModel.OnOpenProject(Path.Combine(folder, "prj.bsddprj"));
            return viewModel;
        }

        [Fact]
        public void Initialize_without_configured_url_fails()
        {
            var viewModel = new MainViewModel();

            var ex = Assert.Throws<InvalidOperationException>(() => viewModel.Initialize());

            Assert.Equal("Dictionary service URL not found: please contact the provider.", ex.Message);
            Assert.Null(viewModel.ClassNames);
        }

        [Fact]
        public void SetConfiguration_loads_class_names_or_fails_on_unknown_dictionary()
        {
            var viewModel = new MainViewModel();

            viewModel.SetConfiguration(_stub.DictionaryURI, saveInTheConfigFile: false);

            Assert.Equal(new[] { "IfcWall", "IfcDoor", "IfcSlab" }, viewModel.ClassNames);

            Assert.ThrowsAny<HttpRequestException>(() => viewModel.SetConfiguration(_stub.DictionaryURI + "/unknown", saveInTheConfigFile: false));
            Assert.Null(viewModel.ClassNames);
        }

        [Fact]
        public void OnOpenProject_lists_entity_files_with_their_type()
        {
            var viewModel = OpenProjectWithEntities(out var folder);

            Assert.Equal(new[] { ("IfcWall", WizardViewModel.Filter.Pset), ("IfcDoor", WizardViewModel.Filter.Qset) },
                viewModel.Entities.Select(e => (e.Name, e.EntityType)));
            Assert.Equal(Path.Combine(folder, "Qset", "IfcDoor.json"), viewModel.Entities[1].File);
        }

        [Fact]
        public void OnNewProject_lists_no_entity()
        {
            var viewModel = OpenProjectWithEntities(out _);
            var folder = BsddStubFixture.NewProjectFolder();

            viewModel.OnNewProject(Path.GetDirectoryName(folder), Path.GetFileName(folder));

            Assert.Empty(viewModel.Entities);
        }

        [Fact]
        public void OnDeleteEntity_deletes_the_selected_entity_or_fails_with_none()
        {
            var viewModel = OpenProjectWithEntities(out var folder);
            viewModel.SelectedEntity = viewModel.Entities[0];

            viewModel.OnDeleteEntity();

            Assert.False(File.Exists(Path.Combine(folder, "Pset", "IfcWall.json")));
            Assert.Equal(new[] { "IfcDoor" }, viewModel.Entities.Select(e => e.Name));

            var ex = Assert.Throws<InvalidOperationException>(() => viewModel.OnDeleteEntity());
            Assert.Equal("No entity selected.", ex.Message);
        }
    }
}
