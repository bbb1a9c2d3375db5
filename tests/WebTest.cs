/*
 * Base for the web tests: it points the data layer at the test database and wraps an HTTP client
 * aimed at the program on port 8080, so tests can fetch pages and post forms synchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using E_Commerce.Data;
using Xunit;

// the tests share one database: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace E_Commerce_Backoffice.Tests
{
    // The program that ./run.sh started: each test has its own session.
    public abstract class WebTest
    {
        /// <summary>
        /// Resolves the src folder four levels above the build output directory.
        /// </summary>
        public static readonly string Src = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src"));
        protected readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };

        static WebTest()
        {
            // Runs before the first test instance is built, so controller calls made straight from
            // tests reach the same database.
            Db.ConnectionString = "Server=127.0.0.1;Port=3307;Database=ecommerce;User ID=root;CharSet=utf8mb4";
        }

        protected string Get(string path)
        {
            // GetStringAsync fails on a non-success status, surfacing through Result as an
            // AggregateException, whereas Post returns the body whatever the status.
            return Client.GetStringAsync(path).Result;
        }

        protected string Post(string path, HttpContent content)
        {
            HttpResponseMessage response = Client.PostAsync(path, content).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        protected string Post(string path, params string[] pairs)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Pairs are key then value; a repeated key keeps its last value, and an odd count
            // throws when the last key has no value.
            for (int i = 0; i < pairs.Length; i += 2)
                form[pairs[i]] = pairs[i + 1];
            return Post(path, new FormUrlEncodedContent(form));
        }
    }
}
