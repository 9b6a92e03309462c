using System.Collections.Generic;

namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// A content item of the repository with its stored versions, as listed for a package.
    /// </summary>
    public interface IContentInfo
    {
        string ID { get; }

        string Name { get; }

        string ContentType { get; }

        List<IContentInfoLanguageBranch> Versions { get; }
    }

    /// <summary>
    /// One stored version of a content item in one language branch.
    /// </summary>
    public interface IContentInfoLanguageBranch
    {
    }
}
