/*
 * Identifies a level by campaign and level number. Two instances are equal when both numbers
 * match. ToString gives the "campaign_level" form that LevelNameManager uses for scene names.
 */
using System;
using UnityEngine;

namespace peldador.Skyfish.LevelManagement
{
    [Serializable]
    public class LevelIdentification
    {
        private const string STRING_FORMAT = "{0}_{1}";

        [SerializeField]
        private int _campaignId;
        [SerializeField]
        private int _levelId;

        public LevelIdentification(int campaignId, int levelId)
        {
            _campaignId = campaignId;
            _levelId = levelId;
        }

        public int CampaignId
        {
            get
            {
                return _campaignId;
            }
        }

        public int LevelId
        {
            get
            {
                return _levelId;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is LevelIdentification)
            {
                LevelIdentification otherLevelIdentification = (LevelIdentification)obj;
                // Equals accepts any object. A null argument, or one of another type, fails the
                // type check and returns false.
                return CampaignId.Equals(otherLevelIdentification.CampaignId) && LevelId.Equals(otherLevelIdentification.LevelId);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Builds the hash from the two numbers written out and joined. Levels (1,23) and
            // (12,3) both hash "123", which is allowed because Equals still tells them apart.
            string uniqueString = _campaignId.ToString() + _levelId.ToString();
            return uniqueString.GetHashCode();
        }

        public override string ToString()
        {
            // Campaign 2, level 5 gives "2_5".
            return string.Format(STRING_FORMAT, CampaignId, LevelId);
        }

        public static bool operator ==(LevelIdentification levelIdentification1, LevelIdentification levelIdentification2)
        {
            // Casting to object compares references without calling this operator again. Two nulls
            // are equal; a null left side with a non-null right side is not. Otherwise Equals
            // decides, which treats a null right side as unequal.
            if ((object)levelIdentification1 == null)
            {
                if ((object)levelIdentification1 == null && (object)levelIdentification2 == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return levelIdentification1.Equals(levelIdentification2);
            }
        }

        public static bool operator !=(LevelIdentification levelIdentification1, LevelIdentification levelIdentification2)
        {
            // The exact inverse of ==, with the same null handling.
            if ((object)levelIdentification1 == null)
            {
                if ((object)levelIdentification1 == null && (object)levelIdentification2 == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return !levelIdentification1.Equals(levelIdentification2);
            }
        }
    }
}
