/*
 * Builds the level's areas from the inspector definitions and the container's bounds, records
 * which areas border each other, and tracks the current area. InitializeInCurrentSpawnPoint must
 * run first. It sets the static Instance, caches areas and neighbours, activates the first area
 * holding a simple spawn point for the current checkpoint, and sleeps the other areas' unshared
 * objects. SetCurrentArea then switches areas, raises ChangedArea, and advances
 * LoadingManager.Checkpoint when the new area holds a higher checkpoint. It finally raises
 * CurrentAreaSet with that outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using peldador.Utils;





namespace peldador.Skyfish.AreaManagement
{
    public class AreaManager : MonoBehaviour
    {
        #region Fields
        
        /// <summary>
        /// World size of one grid cell along X. CreateAreas multiplies grid indices by this value.
        /// </summary>
        [SerializeField]
        private float _minimumAreaWidth = 1280f;
        [SerializeField]
        private float _minimumAreaHeight = 720f;

        public delegate void AreaManagerHandler(AreaManager areaManager);
        
        public bool Draw;
        
        [SerializeField]
        private BaseAreaContainer _areaContainer;
        
        /// <summary>
        /// Inspector toggle. When set, OnValidate raises RefreshAreaDrawing once and then clears
        /// the toggle.
        /// </summary>
        [SerializeField]
        private bool _refreshAreaDrawing;
        
        [SerializeField]
        private AreaDefinition[] _areaDefinitions;
        
        /// <summary>
        /// Filled by CacheAreas and null before it runs. Until then Areas, the indexer,
        /// SetCurrentArea and GetNeighborhood all throw.
        /// </summary>
        private Dictionary<AreaIdentification, Area> _mAreas;
        
        private Dictionary<AreaIdentification, Neighbor[]> _mNeighborhood;
        
        private Area mCurrentArea;
        #endregion

        #region Properties
        /// <summary>
        /// Assigned in InitializeInCurrentSpawnPoint rather than in a Unity callback, so it stays
        /// null until that method is called.
        /// </summary>
        public static AreaManager Instance { get; private set; }
        
        public float MinimumAreaWidth
        {
            get { return _minimumAreaWidth; }
        }
        
        public float MinimumAreaHeight
        {
            // The configured height scaled by Constants.CAMERA_Y_DISTORTION. CreateAreas uses this
            // scaled value for the Z extent of each area.
            get { return _minimumAreaHeight * Constants.CAMERA_Y_DISTORTION; }
        }
        
        public IEnumerable<Area> Areas
        {
            get { return _mAreas.Values; }
        }
        
        public Area CurrentArea
        {
            get
            {
                return mCurrentArea;
            }
        }
        #endregion

        #region Indexers
        
        /// <summary>
        /// Throws KeyNotFoundException for an identification that is not among the cached areas.
        /// </summary>
        public Area this[AreaIdentification areaIdentification]
        {
            get
            {
                return _mAreas[areaIdentification];
            }
        }
        #endregion

        #region Events
        public event EventHandler<EventArgs> RefreshAreaDrawing;
        
        public event EventHandler<CurrentAreaSetEventArgs> CurrentAreaSet;
        
        public event AreaManagerHandler ChangedArea;
        #endregion
        
        #region Unity
        private void OnValidate()
        {
            if (_areaContainer != null)
            {
                var areaContainerBounds = _areaContainer.CalculateBounds();
                var areaContainerWidth = Mathf.Round(areaContainerBounds.size.x);
                var areaContainerHeight = Mathf.Round(areaContainerBounds.size.z);
            }

            if(_refreshAreaDrawing)
            {
                if (RefreshAreaDrawing != null)
                {
                    RefreshAreaDrawing(this, EventArgs.Empty);
                }
                _refreshAreaDrawing = false;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds both dictionaries from scratch. The indexer assignment means a later definition
        /// with an equal identification replaces an earlier one. The neighbour search compares
        /// every pair of areas, so its cost grows with the square of the area count.
        /// </summary>
        private void CacheAreas()
        {
            _mAreas = new Dictionary<AreaIdentification, Area>();

            var areas = CreateAreas();

            foreach (var area in areas)
            { 
                _mAreas[area.Identification] = area;
            }
            
            _mNeighborhood = new Dictionary<AreaIdentification, Neighbor[]>();
            
            foreach (var area in Areas)
            {
                var neighbors = new List<Neighbor>();
                // Areas.Except(area) comes from peldador.Utils; it is expected to yield every
                // other area so an area never lists itself as a neighbour.
                var otherAreas = Areas.Except(area);

                foreach (var otherArea in otherAreas)
                {
                    var optionalDirection = area.GetNeighborDirection(otherArea);

                    if (optionalDirection.HasValue)
                    {
                        neighbors.Add(new Neighbor(optionalDirection.Value, otherArea));
                    }
                }
                
                // Add cannot collide here, because each key comes from the deduplicated _mAreas.
                _mNeighborhood.Add(area.Identification, neighbors.ToArray());
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Throws KeyNotFoundException for an unknown identification. ChangedArea fires before the
        /// checkpoint update, so its handlers still see the previous LoadingManager.Checkpoint.
        /// </summary>
        public void SetCurrentArea(AreaIdentification identification, bool activateObjects)
        {
            var area = _mAreas[identification];
                    
            mCurrentArea = area;
                    
            if (activateObjects)
            {
                mCurrentArea.ActivateObjects();      
            }

            if (ChangedArea != null)
            {
                ChangedArea(this);
            }

            var activatedCheckpoint = false;
            var number = -1;

            // number holds whatever the matching TryGetCheckpointNumber call wrote. Example: with
            // checkpoint 2 set, an alias yielding 3 advances the checkpoint and reports true. An
            // alias yielding 1 leaves the checkpoint at 2 and reports false.
            if (area.SpawnPoints.Any(spawnPoint => LoadingManager.TryGetCheckpointNumber(spawnPoint.Alias, ref number)))
            {
                if (!LoadingManager.Checkpoint.HasValue || LoadingManager.Checkpoint.Value < number)
                {
                    activatedCheckpoint = true;
                    LoadingManager.Checkpoint = number;
                }
            }

            if (CurrentAreaSet != null)
            {
                CurrentAreaSet(this, new CurrentAreaSetEventArgs(activatedCheckpoint));
            }
        }
        
        public void InitializeInCurrentSpawnPoint()
        {
            Instance = this;

            CacheAreas();

            var setCurrentArea = false;

			Area deactivatedArea = null;

            // GetCurrentSpawnPoint is null for areas that lack the alias or hold it as an
            // animation spawn point. Only a simple spawn point selects an area, and the first one
            // in Areas enumeration order wins. If no area matches, no area becomes current and
            // nothing sleeps.
            foreach (var area in Areas)
            {
                var spawnPoint = area.GetCurrentSpawnPoint();

                if (spawnPoint != null && !setCurrentArea)
                {
                    setCurrentArea = true;
					deactivatedArea = area;
                    SetCurrentArea(area.Identification, true);
                    break;
                }
            }

            if (setCurrentArea)
            {
				// Every other area sleeps its objects except those shared with the chosen area,
				// which ActivateObjects has just activated.
				foreach (Area area in Areas.Except(deactivatedArea))
				{
					area.SleepObjects(deactivatedArea);
				}
            }
        }
        
        /// <summary>
        /// Throws KeyNotFoundException for an identification that has no cached entry.
        /// </summary>
        public Neighbor[] GetNeighborhood(AreaIdentification identification)
        {
            return _mNeighborhood[identification];
        }
        
        /// <summary>
        /// Grid indices are 1-based, and cell i starts (i-1) cells from the container's min corner.
        /// Example: with width 1280, X 1..3 gives xStart 0, xEnd 2560, size 2560 and a centre at
        /// min.x+1280. Areas lie flat in X/Z with zero height at the container's min.y. With no
        /// container the result is empty.
        /// </summary>
        private Area[] CreateAreas()
        {
            var areaObjects = new List<AreaObjectLifetimeController>(FindObjectsOfType<AreaObjectLifetimeController>());
            var areaList = new List<Area>();

            if (_areaContainer != null)
            {
                var areaContainerBounds = _areaContainer.CalculateBounds();
                var areaContainerMin = areaContainerBounds.min;

                foreach (var areaDefinition in _areaDefinitions)
                {
                    var identification = areaDefinition.Identification;

                    var startXIndex = identification.XStartIndex - 1;
                    var endXIndex = identification.XEndIndex - 1;
                    var startYIndex = identification.YStartIndex - 1;
                    var endYIndex = identification.YEndIndex - 1;

                    var xStart = startXIndex * MinimumAreaWidth;
                    var xEnd = endXIndex * MinimumAreaWidth;

                    var yStart = startYIndex * MinimumAreaHeight;
                    var yEnd = endYIndex * MinimumAreaHeight;

                    var areaSize = new Vector3(xEnd - xStart, 0, yEnd - yStart);

                    var areaPosition = new Vector3(areaContainerMin.x + xStart + areaSize.x / 2, areaContainerMin.y, areaContainerMin.z + yStart + areaSize.z / 2);

                    var areaBounds = new Bounds(areaPosition, areaSize);

                    var currentAreaObjects = new List<AreaObjectLifetimeController>();

                    foreach (var areaObject in areaObjects)
                    {
                        var areaObjectBounds = areaObject.Bounds;

                        // Objects are assigned by X/Z overlap only, so one object can belong to
                        // several areas. SleepObjects relies on that sharing.
                        if (areaBounds.IntersectsXAndZOnly(areaObjectBounds))
                        {
                            currentAreaObjects.Add(areaObject);
                        }
                    }

					areaList.Add(new Area(identification, areaBounds, areaDefinition.SpawnPoints.ToArray(), currentAreaObjects.ToArray()));
                }
            }

            return areaList.ToArray();
        }

		public GroundType GetGroundType(Vector3 position)
		{
			return _areaContainer.GetGroundType(position);
		}
		#endregion
        
        #region Special classes
        /// <summary>
        /// Reports whether entering the area raised LoadingManager.Checkpoint.
        /// </summary>
        public class CurrentAreaSetEventArgs : EventArgs
        {
            public CurrentAreaSetEventArgs(bool activatedCheckpoint)
            {
                ActivatedCheckpoint = activatedCheckpoint;
            }
            
            public bool ActivatedCheckpoint { get; private set; }
        }
        #endregion
    }
}
