// Stand-in for the buildingSMART Data Dictionary (bSDD) REST service: it answers the two calls
// that the editor makes, from the one dictionary held in dictionary.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RaldaDor.bsDDStub
{
    public static class BsddStub
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Builds the service from its command-line arguments (e.g. --urls), without starting it.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var dictionary = JsonSerializer.Deserialize<Dictionary>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dictionary.json")), JsonSerializerOptions.Web);

            string classUri(DictionaryClass c) => dictionary.Uri + "/class/" + c.Code;

            app.MapGet("/api/Dictionary/v1/Classes", (string uri) =>
                uri != dictionary.Uri
                    ? Results.NotFound()
                    : Results.Ok(new { Classes = dictionary.Classes.Select(c => new { c.Name, Uri = classUri(c) }) }));

            app.MapGet("/api/Class/v1", (string uri, bool? includeClassProperties) =>
            {
                var found = dictionary.Classes.FirstOrDefault(c => classUri(c) == uri);
                return found == null
                    ? Results.NotFound()
                    : Results.Ok(new { found.Name, Uri = uri, ClassProperties = includeClassProperties == true ? found.ClassProperties : null });
            });

            return app;
        }

        private record Dictionary(string Uri, List<DictionaryClass> Classes);

        private record DictionaryClass(string Code, string Name, List<ClassProperty> ClassProperties);

        private record ClassProperty(string Name, string PropertySet, string Definition);
    }
}
