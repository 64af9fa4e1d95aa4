/*
 * Finds a Path by its origin and destination level indices, using a private key class that
 * compares both indices by value. Lookups are ordered: a path stored as 2 to 3 is not found when
 * asked for as 3 to 2, and the dictionary indexer then throws KeyNotFoundException. A later path
 * with the same pair replaces an earlier one.
 */
using System.Collections.Generic;

namespace peldador.Skyfish.Views.LevelSelect
{
    public class PathDatabase
    {
        private Dictionary<PathRepresentation, Path> mPaths = new Dictionary<PathRepresentation, Path>();
        
        public PathDatabase(IEnumerable<Path> paths)
        {
            foreach (Path path in paths)
            {
                PathRepresentation pathRepresentation = new PathRepresentation
                {
                    OriginLevelIndex = path.OriginLevelIndex,
                    DestinationLevelIndex = path.DestinationLevelIndex
                };

                mPaths[pathRepresentation] = path;
            }
        }
        
        public Path GetPath(int originLevelIndex, int destinationLevelIndex)
        {
            PathRepresentation pathRepresentation = new PathRepresentation
            {
                OriginLevelIndex = originLevelIndex,
                DestinationLevelIndex = destinationLevelIndex
            };
            
            return mPaths[pathRepresentation];
        }
        
        private class PathRepresentation
        {
            public int OriginLevelIndex
            {
                get;
                set;
            }

            public int DestinationLevelIndex
            {
                get;
                set;
            }

            public override bool Equals(object obj)
            {
                if (obj is PathRepresentation)
                {
                    PathRepresentation other = (PathRepresentation)obj;

                    return other.OriginLevelIndex.Equals(this.OriginLevelIndex) && other.DestinationLevelIndex.Equals(this.DestinationLevelIndex);
                }

                return false;
            }

            /// <summary>
            /// Hashes the two indices joined as text, so the pairs 1, 12 and 11, 2 both hash "112".
            /// Equals still tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                string stringRepresentation = OriginLevelIndex.ToString() + DestinationLevelIndex.ToString();

                return stringRepresentation.GetHashCode();
            }
        }
    }
}
