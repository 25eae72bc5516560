/*
 * Wraps one obstacle described by an ObstacleSpawned parameter. The constructor copies the id, the
 * friend-or-foe side, the auto-target type and the optional HP and hate settings, then picks an
 * ObstacleFactory method by collider type name to build the scene object. OverheadUIOrigin points
 * at the built obstacle's transform for overhead UI. Dispose removes the scene object, either at
 * once or after a destroy animation when the model has an animator with more than one clip.
 */
using Galvezo.Character;
using SolteRex;
using SolteRex.Action;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.AI;

namespace Galvezo.Map
{
    public class ObstacleObject : IDisposable, IOverheadUIHolder
    {
        public ObstacleObject(ObstacleSpawned param, ObstacleFactory.TransformParameter modelTransform, ObstacleFactory.TransformParameter colliderTransform)
        {
            ID = param.id;
            colliderType = param.collision.type;
            Identification = param.iff;
            AutoPriority = param.autoTargetType;
            HasHP = param.hasHP;
            // The HP properties are created only when HasHP is set; otherwise MaxHP and CurrentHP
            // stay null, so readers must check HasHP first.
            if (HasHP)
            {
                MaxHP = new ReactiveProperty<int>(param.maxHP.Value);
                CurrentHP = new ReactiveProperty<int>(param.currentHP.Value);
            }
            HasHate = param.hasHate;
            var modelName = param.model.name;

            // Collider type strings are matched exactly: "box" matches, "Box" does not.
            switch (colliderType)
            {
                case "sphere":
                    this.Obstacle = ObstacleFactory.CreateWithSphereCollider(modelName, modelTransform, colliderTransform);
                    break;
                case "box":
                    this.Obstacle = ObstacleFactory.CreateWithBoxCollider(modelName, modelTransform, colliderTransform);
                    break;
                case "capsule":
                    this.Obstacle = ObstacleFactory.CreateWithCapsuleCollider(modelName, modelTransform, colliderTransform);
                    break;

                case "none":
                    this.Obstacle = ObstacleFactory.CreateWithoutCollider(modelName, modelTransform);
                    break;

                // An unknown type only logs an error and leaves Obstacle unset.
                default:
                    Debug.LogErrorFormat("No implemented collider type: {0}.", colliderType);
                    break;
            }
            OverheadUIOrigin = this.Obstacle.transform;
        }

        public string ID { get; private set; }
        public Obstacle Obstacle { get; private set; }
        public string colliderType { get; private set; }
        public bool HasHP { get; private set; }
        public bool HasHate { get; private set; }
        public ReactiveProperty<int> MaxHP { get; set; }
        public ReactiveProperty<int> CurrentHP { get; set; }
        public SolteRex.IdentificationFriendOrFoe Identification { get; set; }
        public AutoTargetType AutoPriority { get; set; }
        public Transform OverheadUIOrigin { get; private set; }

        public void Dispose()
        {
            if (Obstacle != null)
            {
                var animator = Obstacle.GetComponentInChildren<Animator>();
                // With no animator there is nothing to play, so the object is destroyed at once.
                if (animator == null)
                {
                    UnityEngine.Object.Destroy(Obstacle.gameObject);
                    return;
                }
                var navMeshObstacle = Obstacle.GetComponentInChildren<NavMeshObstacle>();
                if (navMeshObstacle != null)
                {
                    // Carving is switched off before any animation plays, so agents can plan paths
                    // through the spot while the object still exists.
                    navMeshObstacle.enabled = false;
                }
                var controller = animator.runtimeAnimatorController;
                // A controller with zero or one clip is treated as having no destroy animation. A
                // model with an idle and a destroy clip, two in all, takes the animated path.
                if (controller == null || controller.animationClips.Length <= 1)
                {
                    UnityEngine.Object.Destroy(Obstacle.gameObject);
                    return;
                }

                // The state name is used as written. The collider is disabled so the dying
                // obstacle no longer collides.
                animator.Play("Destory");
                var collider = Obstacle.GetComponentInChildren<Collider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
                // The object is destroyed three seconds later. The timer is tied to that object,
                // so destroying the object earlier cancels the timer.
                Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(_ =>
                {
                    UnityEngine.Object.Destroy(Obstacle.gameObject);
                }).AddTo(Obstacle.gameObject);
            }
        }
    }
}
