/*
 * Holds the world state the auto-battle logic reads: players, enemies, obstacles and the guide.
 * These stay null until Update is called, and each call reads them again from the action
 * controller and the map object controller. Navigation is fixed when the object is built.
 */
using System.Collections.Generic;
using Galvezo.Map;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class Environment
    {
        Controller actionController;
        MapObjectController mapObjectController;

        public Environment(Controller _actionController, MapObjectController _mapObjectController, Navigation _navigation)
        {
            navigation = _navigation;
            actionController = _actionController;
            mapObjectController = _mapObjectController;
        }

        public Navigation navigation { get; private set; }
        public IEnumerable<PlayerCharacter> players { get; private set; }
        public IEnumerable<EnemyCharacter> enemies { get; private set; }
        public IEnumerable<ObstacleObject> obstacles { get; private set; }
        public GuideObject guide { get; private set; }

        public void Update()
        {
            players = actionController.Characters.Values;
            enemies = actionController.EnemyCharacters.Values;
            obstacles = mapObjectController.Obstacles;
            guide = mapObjectController.Guide;
        }
    } 
}
