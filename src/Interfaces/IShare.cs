/*
 * Declares one async Show call that takes a title, a message, a share address and a file path.
 */
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
    public interface IShare
    {
        Task Show(string title, string message, string shareUrl, string filePath);
    }
}
