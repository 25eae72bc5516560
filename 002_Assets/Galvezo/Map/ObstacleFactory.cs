/*
 * Builds obstacle game objects under the scene object named MapObjects. Each public Create method
 * makes a child object with a sphere, box or capsule collider and a carving NavMeshObstacle,
 * places it by the collider transform and passes it to Create. Create makes the Obstacle root at
 * the model position and rotation and reparents the collider under it. When a model name is given,
 * the prefab loads asynchronously and is instantiated under the root with the model scale; the
 * load subscription is tied to the Obstacle component, so it ends if the obstacle is destroyed
 * first.
 */
using System;
using Galvezo.Asset;
using UniRx;
using UnityEngine;
using UnityEngine.AI;

namespace Galvezo.Map
{
    public static class ObstacleFactory
    {
        const string rootName = "MapObjects";
        /// <summary>
        /// Resolved once, when the class is first used. Colliders are put on this layer directly
        /// because their own objects never get an Obstacle component whose Awake would set it.
        /// </summary>
        static readonly int obstacleLayer = LayerMask.NameToLayer(Obstacle.layerName);

        /// <summary>
        /// Immutable position, rotation and scale, used for placing both the model and the
        /// collider.
        /// </summary>
        public class TransformParameter
        {
            public TransformParameter(Vector3 position, Quaternion rotation, Vector3 scale)
            {
                this.Position = position;
                this.Rotation = rotation;
                this.Scale = scale;
            }

            public Vector3 Position { get; private set; }
            public Quaternion Rotation { get; private set; }
            public Vector3 Scale { get; private set; }
        }

        static Obstacle Create(string modelName, TransformParameter modelShape, Collider collider)
        {
            GameObject instance = new GameObject("Obstacle");
            // Requires an object named MapObjects in the scene; GameObject.Find returns null when
            // there is none.
            GameObject mapObject = UnityEngine.GameObject.Find(rootName);
            instance.transform.SetParent(mapObject.transform);
            instance.transform.position = modelShape.Position;
            instance.transform.rotation = modelShape.Rotation;

            // Uses Unity's object truth test, so a null or destroyed collider is skipped;
            // CreateWithoutCollider depends on this.
            if (collider)
            {
                collider.gameObject.layer = obstacleLayer;
                // SetParent keeps the world position by default, so the collider stays where its
                // own create method placed it.
                collider.transform.SetParent(instance.transform);
            }

            var obstacle = instance.AddComponent<Obstacle>();
            // A null or empty model name gives an obstacle with only the collider.
            if (!string.IsNullOrEmpty(modelName))
            {
                LoadModelAsync(modelName)
                    .Subscribe(x => CreateModel(x, instance, modelShape.Scale))
                    .AddTo(obstacle);
            }

            return obstacle;
        }

        /// <summary>
        /// Runs when the model finishes loading; the parent check is an extra guard for a root
        /// destroyed during the load.
        /// </summary>
        static void CreateModel(GameObject prefab, GameObject parent, Vector3 scale)
        {
            if (parent == null)
            {
                return;
            }

            GameObject instance = GameObject.Instantiate(prefab);
            // worldPositionStays is false, so the model sits at the root's origin and orientation,
            // scaled by modelShape.Scale.
            instance.transform.SetParent(parent.transform, false);
            instance.transform.localScale = scale;
        }

        static IObservable<GameObject> LoadModelAsync(string modelName)
        {
            return MapObjectLoader.LoadAsync(modelName);
        }

        public static Obstacle CreateWithSphereCollider(string modelName, TransformParameter modelShape, TransformParameter colliderShape)
        {
            GameObject instance = new GameObject("Collider");
            var collider = instance.AddComponent<SphereCollider>();

            // Center zero and radius 1 give a unit sphere, so the collider's size comes entirely
            // from colliderShape.Scale on its transform.
            collider.center = Vector3.zero;
            collider.radius = 1;

            var navMeshObstacle = instance.AddComponent<NavMeshObstacle>();
            // Carving cuts the obstacle out of the NavMesh, so agents plan paths around it.
            navMeshObstacle.carving = true;
            // NavMeshObstacle offers only capsule and box shapes, so the sphere is approximated by
            // a capsule.
            navMeshObstacle.shape = NavMeshObstacleShape.Capsule;

            Transform transform = collider.transform;
            transform.position = colliderShape.Position;
            transform.rotation = colliderShape.Rotation;
            transform.localScale = colliderShape.Scale;

            return Create(modelName, modelShape, collider);
        }

        public static Obstacle CreateWithBoxCollider(string modelName, TransformParameter modelShape, TransformParameter colliderShape)
        {
            GameObject instance = new GameObject("Collider");
            var collider = instance.AddComponent<BoxCollider>();

            // The BoxCollider keeps its default unit size, so colliderShape.Scale sets the box
            // dimensions.
            collider.center = Vector3.zero;

            var navMeshObstacle = instance.AddComponent<NavMeshObstacle>();
            navMeshObstacle.carving = true;
            navMeshObstacle.shape = NavMeshObstacleShape.Box;

            Transform transform = collider.transform;
            transform.position = colliderShape.Position;
            transform.rotation = colliderShape.Rotation;
            transform.localScale = colliderShape.Scale;

            return Create(modelName, modelShape, collider);
        }

        public static Obstacle CreateWithCapsuleCollider(string modelName, TransformParameter modelShape, TransformParameter colliderShape)
        {
            GameObject instance = new GameObject("Collider");
            var collider = instance.AddComponent<CapsuleCollider>();

            collider.center = Vector3.zero;
            collider.radius = 1;
            // Unit radius and height, so the capsule's final dimensions come from
            // colliderShape.Scale.
            collider.height = 1;

            var navMeshObstacle = instance.AddComponent<NavMeshObstacle>();
            navMeshObstacle.carving = true;
            navMeshObstacle.shape = NavMeshObstacleShape.Capsule;

            Transform transform = collider.transform;
            transform.position = colliderShape.Position;
            transform.rotation = colliderShape.Rotation;
            transform.localScale = colliderShape.Scale;

            return Create(modelName, modelShape, collider);
        }

        public static Obstacle CreateWithoutCollider(string modelName, TransformParameter modelShape)
        {
            // Without a collider no NavMeshObstacle is made either, so this obstacle neither
            // blocks physics nor carves the NavMesh.
            return Create(modelName, modelShape, null);
        }
    }

}
