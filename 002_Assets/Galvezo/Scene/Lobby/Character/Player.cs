/*
 * Wraps one lobby character around an instantiated root GameObject. The constructor records
 * identity, adds either an OwnController (when isMySelf) or a remote Avatar Controller, then
 * builds an AvatarModelLoader from the controller's avatar and the root's ShadowBounds. Both
 * controller kinds report velocity to UpdateMovingMotion to drive the run animation. Only the
 * local player's synchronizer routes movements through SyncMovement to the lobby session. Models
 * load either from a given source or from the appearance for a master ID, and Dispose tears
 * everything down.
 */
using System;
using Galvezo.Character;
using Galvezo.Character.Avatar;
using Galvezo.Character.Moving;
using Galvezo.Environment;
using Galvezo.Network.LobbyServer;
using Galvezo.Utility;
using MessagePack;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Lobby.Character
{
    public class Player : IOverheadUIHolder, IWaistUIHolder, IDisposable
    {
        /// <summary>
        /// Nothing in this class writes this property, so DefaultSpeed always reports 4.82.
        /// </summary>
        private readonly FloatReactiveProperty defaultSpeed = new FloatReactiveProperty(4.82f);
        private ReadOnlyReactiveProperty<float> readOnlyDefaultSpeed;
        private AvatarModelLoader avatarModelLoader;

        public Player(
            GameObject rootObject,
            PlayerID playerID,
            string playerName,
            string masterId,
            Vector3 position,
            float angle,
            bool isMySelf)
        {
            PersonalInformation = new PersonalInformation(playerID, playerName);
            MasterId = masterId;
            IsMySelf = isMySelf;

            // IsMySelf must be assigned before this call because it chooses the controller type.
            AttachController(rootObject, position, angle);

            // This has to follow AttachController, since it reads Controller.avatar.
            avatarModelLoader = new AvatarModelLoader(
                rootObject.transform,
                Controller.avatar,
                rootObject.GetComponent<ShadowBounds>()
            );

            OverheadUIOrigin = rootObject.transform.Find("OverheadUIOrigin");
            WaistUIOrigin = rootObject.transform.Find("WaistUIOrigin");
        }

        public PersonalInformation PersonalInformation { get; private set; }

        public string MasterId { get; private set; }

        public AbstractController Controller { get; private set; }

        /// <summary>
        /// Starts with an empty handler so Dispose can invoke it without a null check.
        /// </summary>
        public event System.Action onDestroy = () => { };

        public Transform OverheadUIOrigin { get; private set; }
        public Transform WaistUIOrigin { get; private set; }

        public ReadOnlyReactiveProperty<float> DefaultSpeed
        {
            get
            {
                // Created lazily once, so every caller shares the same read-only wrapper.
                if (readOnlyDefaultSpeed == null)
                {
                    readOnlyDefaultSpeed = defaultSpeed.ToReadOnlyReactiveProperty();
                }

                return readOnlyDefaultSpeed;
            }
        }

        public bool IsMySelf { get; private set; }

        private void AttachController(GameObject rootObject, Vector3 position, float angle)
        {
            if (IsMySelf)
            {
                var ownController = rootObject.AddComponent<OwnController>();
                Controller = ownController;
                // The controller calls UpdateMovingMotion back with its velocity.
                ownController.InitializeWithoutSkills(position, angle, UpdateMovingMotion);

                var ownSynchronizer = new OwnMovingSynchronizer(
                    Controller.Mover.Height,
                    Controller.Mover.Radius
                );

                // Each move the synchronizer raises goes to SyncMovement and on to the server.
                ownSynchronizer.onMove += SyncMovement;
                Controller.Mover.Synchronizer = ownSynchronizer;
                Controller.Mover.Corrector = new OwnMovingCorrector();
            }
            else
            {
                var controller = rootObject.AddComponent<Galvezo.Character.Avatar.Controller>();
                Controller = controller;
                controller.Initialize(position, angle, UpdateMovingMotion);
            }
        }

        public void Dispose()
        {
            // Subscribers run before the loader is disposed and the object is destroyed.
            onDestroy();

            if (avatarModelLoader != null)
            {
                avatarModelLoader.Dispose();
            }

            if (Controller != null)
            {
                // The controller was added to rootObject, so this destroys the whole instantiated
                // prefab.
                UnityEngine.Object.Destroy(Controller.gameObject);
            }
        }

        private void SyncMovement(Movement movement)
        {
            // Without an active session the movement is dropped, not queued.
            if (Session.Instance != null)
            {
                // The cast of type converts by numeric value, so both enums' members must line up.
                var mir = new SolteRex.Lobby.Moving
                {
                    movement = new SolteRex.Lobby.Movement
                    {
                        angle = new SolteRex.Degree(movement.angle.Value),
                        fromX = movement.fromX,
                        fromZ = movement.fromZ,
                        speed = movement.speed,
                        speedFactor = movement.speedFactor,
                        toX = movement.toX,
                        toZ = movement.toZ,
                        type = (SolteRex.Lobby.MovementType)movement.type
                    }
                };

                Session.Instance.Sender.SendMoving(mir);
            }
        }

        private void UpdateMovingMotion(Vector3 velocity)
        {
            if (Controller != null)
            {
                // Only the magnitude is used, e.g. velocity (3, 0, 4) sets run speed 5.
                Controller.Motion.SetRunSpeed(velocity.magnitude);
            }
        }

        /// <summary>
        /// Replaces MasterId, then reloads the model from that ID's appearance, just as
        /// PlayerGenerator.Generate does for a new player.
        /// </summary>
        public void SetCharacterMasterId(string masterId)
        {
            MasterId = masterId;
            CharacterAppearanceSetting appearanceSetting = Singleton<Locator>.Instance.Character.GetOrDefaultAppearance(MasterId);
            var source = new CharacterSource
            {
                BaseModel = appearanceSetting.model,
                Motions = appearanceSetting.GetMotion()
            };
            avatarModelLoader.LoadModel(source);
        }

        public void LoadModel(CharacterSource source)
        {
            avatarModelLoader.LoadModel(source);
        }
    }
}
