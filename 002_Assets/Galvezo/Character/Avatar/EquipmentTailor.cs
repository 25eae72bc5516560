/*
 * Loads a character's weapon models and splits each loaded object into grip attachments.
 * TailorAllEquipmentsAsync keeps only Weapon parts, starts one AvatarLoader load per weapon and
 * waits for all of them with WhenAll. It then flattens each loaded object through WeaponParts into
 * one array. GanerateBaseModelAsync passes a model name straight to the loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galvezo.Asset;
using Galvezo.Character.Model;
using SolteRex.Action;
using UniRx;
namespace Galvezo.Character.Avatar
{
    public static class EquipmentTailor
    {
        const string baseModelName = "BaseAvatar";

        /// <summary>
        /// Maps each grip to the name used to recognise it: a mesh name for a childless weapon, or
        /// a direct child's name for a weapon with children.
        /// </summary>
        static readonly Dictionary<ModelPartsLocation, string> locationNames = new Dictionary<ModelPartsLocation, string>() {
                {ModelPartsLocation.GripLeft, "left" }, {ModelPartsLocation.GripRight, "right"}
            };

        public static IObservable<GameObject> GanerateBaseModelAsync(string name)
        {
            var generateBaseModelAsync = AvatarLoader.LoadModelAsync(modelName:name);

            return generateBaseModelAsync;
        }

        public static IObservable<AttachmentParts[]> TailorAllEquipmentsAsync(CharacterModelParts[] models)
        {
            // An empty input completes at once with an empty array, without calling the loader.
            if (!models.Any())
            {
                return Observable.Return(new AttachmentParts[0]);
            }
            var tasks = models.Where(x => x.type == PlayerModelType.Weapon)
                .Select(x => AvatarLoader.LoadWeaponAsync(modelName: x.modelName)).ToList();

            return Observable.WhenAll(tasks.ToArray())
                .Select(xs => xs.SelectMany(WeaponParts).ToArray());
        }

        static AttachmentParts[] WeaponParts(GameObject go)
        {
            // A load that produced no object contributes nothing to the flattened result.
            if (go == null) return new AttachmentParts[0];

            var attachmentParts = new List<AttachmentParts>();
            var childTransform = go.transform;
            if (childTransform.childCount == 0)
            {
                var mf = childTransform.GetComponent<MeshFilter>();
                if (mf != null)
                {
                    //このゲームの武器はメッシュごとに右左を持っているのでその名前に従って処理する
                    var locationPair = locationNames.FirstOrDefault(kvp => kvp.Value == mf.sharedMesh.name);
                    // When no entry matches, FirstOrDefault returns a default pair, so location is
                    // the enum's default value. Below, a part is added only when location is not
                    // Body.
                    var location = locationPair.Key;
                    if (location != ModelPartsLocation.Body)
                    {
                        attachmentParts.Add(new AttachmentParts(location, go));
                    }
                }
            }
            else
            {
                //このゲームの武器は右左で持っているので、見つかれば右左で判断できる
                foreach (var locationPair in locationNames)
                {
                    // Transform.Find with a plain name searches direct children only. Both grips
                    // can match, so one weapon can yield two parts.
                    var item = childTransform.Find(locationPair.Value);
                    if (item != null)
                    {
                        attachmentParts.Add(new AttachmentParts(locationPair.Key, item.gameObject));
                    }
                }
            }

            return attachmentParts.ToArray();
        }
    }
}
