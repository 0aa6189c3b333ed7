/*
 * Exercises MainViewModel against the bSDD service that BsddStubFixture hosts; the class fixture
 * starts it once and shares it among these tests. Each test works in project folders newly made in
 * the temp folder. The tests cover listing, creating, opening, rewriting and deleting entity
 * files, and loading class names from a known or unknown dictionary. No test saves the URL in the
 * config file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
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
            // "{}" is enough, since listing and deleting never read a file's content.
            File.WriteAllText(Path.Combine(folder, "Pset", "IfcWall.json"), "{}");
            File.WriteAllText(Path.Combine(folder, "Qset", "IfcDoor.json"), "{}");
            // Must not be listed, because only .json files are.
            File.WriteAllText(Path.Combine(folder, "Qset", "notes.txt"), "");
            File.WriteAllText(Path.Combine(folder, "prj.bsddprj"), "");

            // No service is configured; listing and deleting entities need none.
            var viewModel = new MainViewModel();
            viewModel.OnOpenProject(Path.Combine(folder, "prj.bsddprj"));
            return viewModel;
        }

        /// <summary>
        /// A new project with the IfcWall entity: IsExternal of Pset_WallCommon and Length of
        /// Qto_WallBaseQuantities selected.
        /// </summary>
        private async Task<(MainViewModel ViewModel, string Folder)> NewWallEntityAsync()
        {
            var viewModel = new MainViewModel();
            // Loads the class names, so that NewEntityAsync finds IfcWall's URI.
            viewModel.SetConfiguration(_stub.DictionaryURI, saveInTheConfigFile: false);
            var folder = BsddStubFixture.NewProjectFolder();
            // The folder is split into parent and name because OnNewProject combines them again;
            // it already has the Pset and Qset folders.
            viewModel.OnNewProject(Path.GetDirectoryName(folder), Path.GetFileName(folder));

            await viewModel.NewEntityAsync("IfcWall");
            var wizard = viewModel.GetNewWizardViewModel(WizardViewModel.Filter.Undefined);
            // A copy, because AddPropertySet removes each set from PropertySets during the loop.
            foreach (var propertySet in wizard.PropertySets.ToList())
            {
                wizard.AddPropertySet(propertySet);
                // The first property of each set, which is IsExternal and Length here.
                propertySet.Properties[0].IsSelected = true;
            }

            // The project is new, so no file exists yet.
            Assert.False(viewModel.AskConfirm(wizard));
            viewModel.OnFinish(wizard);
            return (viewModel, folder);
        }

        private static void AssertEntityFile(string folder, string kind, string className, string propertySet, string property)
        {
            // Parsing and serializing again drops the indentation that OnFinish writes, so the
            // check compares compact JSON.
            Assert.Equal("{\"ClassName\":\"" + className + "\",\"ClassUri\":\"" + BsddStubFixture.k_dictionary + "/class/" + className
                + "\",\"PropertySets\":[{\"Name\":\"" + propertySet + "\",\"Properties\":[\"" + property + "\"]}]}",
                JsonSerializer.Serialize(JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, kind, className + ".json"))).RootElement));
        }

        [Fact]
        public async Task NewEntity_writes_the_selected_properties_of_each_kind()
        {
            var (viewModel, folder) = await NewWallEntityAsync();

            AssertEntityFile(folder, "Pset", "IfcWall", "Pset_WallCommon", "IsExternal");
            AssertEntityFile(folder, "Qset", "IfcWall", "Qto_WallBaseQuantities", "Length");
            // Pset comes before Qset, following the order of the kinds.
            Assert.Equal(new[] { ("IfcWall", WizardViewModel.Filter.Pset), ("IfcWall", WizardViewModel.Filter.Qset) },
                viewModel.Entities.Select(e => (e.Name, e.EntityType)));

            await viewModel.NewEntityAsync("IfcWall");
            var wizard = viewModel.GetNewWizardViewModel(WizardViewModel.Filter.Undefined);
            wizard.AddPropertySet(wizard.PropertySets.Single(s => s.Name == "Pset_WallCommon"));
            // The IfcWall Pset file already exists, so confirmation is asked; nothing is written
            // here.
            Assert.True(viewModel.AskConfirm(wizard));

            // A kind that gets no set writes no file.
            await viewModel.NewEntityAsync("IfcSlab");
            wizard = viewModel.GetNewWizardViewModel(WizardViewModel.Filter.Undefined);
            wizard.AddPropertySet(wizard.PropertySets.Single(s => s.Name == "Pset_SlabCommon"));
            viewModel.OnFinish(wizard);
            Assert.True(File.Exists(Path.Combine(folder, "Pset", "IfcSlab.json")));
            Assert.False(File.Exists(Path.Combine(folder, "Qset", "IfcSlab.json")));

            // A fresh model has no project, so it throws before any request.
            var ex = await Assert.ThrowsAsync<InvalidOperationException>(() => new MainViewModel().NewEntityAsync("IfcWall"));
            Assert.Equal("No project is open.", ex.Message);
        }

        [Fact]
        public async Task OpenEntity_offers_its_type_and_rewrites_its_file_alone()
        {
            var (viewModel, folder) = await NewWallEntityAsync();
            // Kept to show that rewriting the Pset entity leaves the Qset file as it was.
            var quantities = File.ReadAllText(Path.Combine(folder, "Qset", "IfcWall.json"));
            viewModel.SelectedEntity = viewModel.Entities.Single(e => e.EntityType == WizardViewModel.Filter.Pset);

            await viewModel.OpenEntityAsync();
            var wizard = viewModel.GetOpenWizardViewModel();

            Assert.Equal(WizardViewModel.Filter.Pset, wizard.PropertySetFilter);
            // The class's only Pset set was moved to the added ones, so none is left to offer.
            Assert.Empty(wizard.PropertySets);
            var added = Assert.Single(wizard.PropertySetsAdded);
            Assert.Equal(new[] { "IsExternal" }, added.Properties.Where(p => p.IsSelected).Select(p => p.Name));

            added.Properties[0].IsSelected = false;
            // Switches the selection from the first property to the second, LoadBearing.
            added.Properties[1].IsSelected = true;
            viewModel.OnFinish(wizard);

            AssertEntityFile(folder, "Pset", "IfcWall", "Pset_WallCommon", "LoadBearing");
            Assert.Equal(quantities, File.ReadAllText(Path.Combine(folder, "Qset", "IfcWall.json")));

            var ex = await Assert.ThrowsAsync<InvalidOperationException>(() => new MainViewModel().OpenEntityAsync());
            Assert.Equal("No entity selected.", ex.Message);
        }

        [Fact]
        public void Initialize_without_configured_url_fails()
        {
            var viewModel = new MainViewModel();

            // The test host's config has no DictionaryURI, so Initialize throws before any load.
            var ex = Assert.Throws<InvalidOperationException>(() => viewModel.Initialize());

            Assert.Equal("Dictionary service URL not found: please contact the provider.", ex.Message);
            Assert.Null(viewModel.ClassNames);
        }

        [Fact]
        public void SetConfiguration_loads_class_names_or_fails_on_unknown_dictionary()
        {
            var viewModel = new MainViewModel();

            viewModel.SetConfiguration(_stub.DictionaryURI, saveInTheConfigFile: false);

            // Names come in the order the dictionary serves them.
            Assert.Equal(new[] { "IfcWall", "IfcDoor", "IfcSlab" }, viewModel.ClassNames);

            // The added path ends up inside the Uri query value, so the service finds no such
            // dictionary and answers 404.
            Assert.ThrowsAny<HttpRequestException>(() => viewModel.SetConfiguration(_stub.DictionaryURI + "/unknown", saveInTheConfigFile: false));
            // LoadClassNames cleared the list before the failed request.
            Assert.Null(viewModel.ClassNames);
        }

        [Fact]
        public void OnOpenProject_lists_entity_files_with_their_type()
        {
            var viewModel = OpenProjectWithEntities(out var folder);

            Assert.Equal(new[] { ("IfcWall", WizardViewModel.Filter.Pset), ("IfcDoor", WizardViewModel.Filter.Qset) },
                viewModel.Entities.Select(e => (e.Name, e.EntityType)));
            // File holds the full path, as Directory.GetFiles returns it.
            Assert.Equal(Path.Combine(folder, "Qset", "IfcDoor.json"), viewModel.Entities[1].File);
        }

        [Fact]
        public void OnNewProject_lists_no_entity()
        {
            var viewModel = OpenProjectWithEntities(out _);
            var folder = BsddStubFixture.NewProjectFolder();

            // Opening another project replaces the earlier list.
            viewModel.OnNewProject(Path.GetDirectoryName(folder), Path.GetFileName(folder));

            Assert.Empty(viewModel.Entities);
        }

        [Fact]
        public void OnDeleteEntity_deletes_the_selected_entity_or_fails_with_none()
        {
            var viewModel = OpenProjectWithEntities(out var folder);
            // Entities[0] is IfcWall, since the Pset folder is listed first.
            viewModel.SelectedEntity = viewModel.Entities[0];

            viewModel.OnDeleteEntity();

            Assert.False(File.Exists(Path.Combine(folder, "Pset", "IfcWall.json")));
            Assert.Equal(new[] { "IfcDoor" }, viewModel.Entities.Select(e => e.Name));

            // The deletion cleared the selection, so there is nothing left to delete.
            var ex = Assert.Throws<InvalidOperationException>(() => viewModel.OnDeleteEntity());
            Assert.Equal("No entity selected.", ex.Message);
        }
    }
}
