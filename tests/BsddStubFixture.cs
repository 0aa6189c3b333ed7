using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using RaldaDor.bsDDStub;
using Xunit;

namespace RaldaDor.bsDDEditorTests
{
    /// <summary>
    /// Hosts the bSDD stand-in in-process on a free port of this machine.
    /// </summary>
    public class BsddStubFixture : IAsyncLifetime
    {
        public const string k_dictionary = "https://identifier.buildingsmart.org/uri/buildingsmart/ifc/4.3";

        private WebApplication _app;

        public string DictionaryURI { get; private set; }

        public async Task InitializeAsync()
        {
            _app = BsddStub.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _app.StartAsync();
            DictionaryURI = _app.Urls.First() + "/api/Dictionary/v1/Classes?Uri=" + k_dictionary;
        }

        public async Task DisposeAsync()
        {
            await _app.DisposeAsync();
        }

        /// <summary>
        /// A new project folder with empty Pset and Qset folders.
        /// </summary>
        public static string NewProjectFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "bsdd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Pset"));
            Directory.CreateDirectory(Path.Combine(folder, "Qset"));
            return folder;
        }
    }
}
