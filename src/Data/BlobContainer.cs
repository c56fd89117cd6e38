// Uploads pictures, documents and signatures to the app's storage container (Constants.blobImgURI).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Garsania.Data
{
    public class BlobContainer
    {
        static BlobContainer instance;

        public static BlobContainer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BlobContainer();
                }
                return instance;
            }
        }

        /// <summary>
        /// Stores the stream as a new picture blob and returns its name; the caller prefixes
        /// Constants.blobImgURI to show it.
        /// </summary>
        public Task<string> UploadFileAsync(Stream stream)
        {
            return UploadAsync(stream, ".jpg");
        }

        /// <summary>
        /// Stores a signature image with the given extension (".png") and returns its name.
        /// </summary>
        public Task<string> UploadSignatureAsync(Stream stream, string extension)
        {
            return UploadAsync(stream, extension);
        }

        async Task<string> UploadAsync(Stream stream, string extension)
        {
            string name = Guid.NewGuid().ToString() + extension;
            using (HttpClient client = new HttpClient())
            {
                // A Put Blob request: one block blob created under the new name.
                var request = new HttpRequestMessage(HttpMethod.Put, Constants.blobImgURI + name);
                request.Headers.Add("x-ms-blob-type", "BlockBlob");
                request.Content = new StreamContent(stream);
                var response = await client.SendAsync(request);
                response.EnsureSuccessStatusCode();
            }
            return name;
        }
    }
}
