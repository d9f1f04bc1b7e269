using System;
using System.Collections.Generic;

namespace OpenArchiveOrDirectory
{
    /// <summary>
    /// A folder path split into its segments, compared without regard to case. The empty path (My
    /// Computer) is above every drive.
    /// </summary>
    public class FolderPath
    {
        private List<string> _segments = new List<string>();

        public FolderPath(string path)
        {
            path = path.Replace('\\', '/');
            if (path.StartsWith("/"))
                _segments.Add("/");
            _segments.AddRange(path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// True if other is the same folder.
        /// </summary>
        public bool IsClone(FolderPath other)
        {
            return _segments.Count == other._segments.Count && IsAbove(other);
        }

        /// <summary>
        /// True if this is the direct parent of other.
        /// </summary>
        public bool IsParent(FolderPath other)
        {
            return _segments.Count == other._segments.Count - 1 && IsAbove(other);
        }

        /// <summary>
        /// True if this is an ancestor of other, farther than its parent.
        /// </summary>
        public bool IsFarParent(FolderPath other)
        {
            return _segments.Count < other._segments.Count - 1 && IsAbove(other);
        }

        private bool IsAbove(FolderPath other)
        {
            if (_segments.Count > other._segments.Count)
                return false;
            for (int index = 0; index < _segments.Count; index++)
            {
                if (!_segments[index].Equals(other._segments[index], StringComparison.InvariantCultureIgnoreCase))
                    return false;
            }
            return true;
        }
    }
}
