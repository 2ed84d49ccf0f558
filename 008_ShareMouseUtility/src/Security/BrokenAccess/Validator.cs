namespace ShareMouseUtility.Security.BrokenAccess
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Allow-list path filter: a path is canonicalised and, for SecurityPathFilter, must lie in one
    /// of the folders added with AddPathToWhiteList (Windows paths, so case is ignored).
    /// </summary>
    internal class Validator
    {
        private readonly List<string> _whiteList = new List<string>();

        public void AddPathToWhiteList(string path)
        {
            _whiteList.Add(Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Returns the canonical form of the path; a blank path or one with invalid characters throws.
        /// </summary>
        public string PathFilter(string unfilterPath)
        {
            if (string.IsNullOrWhiteSpace(unfilterPath) || unfilterPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                throw new PathViolationException(unfilterPath);
            }
            return Path.GetFullPath(unfilterPath);
        }

        /// <summary>
        /// Returns the canonical path when it is an allow-listed folder or lies inside one, else throws.
        /// </summary>
        public string SecurityPathFilter(string insecurePath)
        {
            string path = PathFilter(insecurePath);
            foreach (string allowed in _whiteList)
            {
                if (path.Equals(allowed, StringComparison.OrdinalIgnoreCase)
                    || path.StartsWith(allowed + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    return path;
                }
            }
            throw new PathViolationException(insecurePath);
        }
    }

    internal class PathViolationException : Exception
    {
        public PathViolationException(string path) : base("Path is not allowed: " + path) { }
    }
}
