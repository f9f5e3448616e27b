/*
 * Immutable record of a file's name, full path and last-modified time.
 */
namespace MITEVEX.Models.DTO.Private
{
    public record RecentFileDTO(string Name, string FullPath, DateTime DateModified);
  
}
