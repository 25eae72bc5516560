using Galvezo.Icon;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;
using UniRx;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Galvezo.UI.Gasha
{
    public class GashaDirectionWindow : Window
    {
        /// <summary>演出データ</summary>
        [Serializable]
        public class DirectionData
        {
            public DirectionType directionType;

            public SkeletonGraphic contentFollowGraphic;

            public List<PlayData> playDataList;
        }

        /// <summary>Spine再生データ（本クラス外から設定するクラスであるため、検索利便性のためPlayDataを付与してある）</summary>
        [Serializable]
        public class PlayData
        {
            /// <summary>Spine再生用Controller</summary>
            public SpineUIController controller;

            /// <summary>再生するアニメーション名</summary>
            public string animationName;

            /// <summary>ループ再生するならture</summary>
            public bool looping;
        }

        /// <summary>演出の種別定義</summary>
        public enum DirectionType
        {
            None,
            TapStart,
            TapWait,
            DoorRarity3,
            DoorRarity4,
            DoorRarity5,
            OpenRarity3,
            OpenRarity4,
            OpenRarity5,
            OepnRarity5Alert,
            Kakera,
        }


        [SerializeField]
        private SkillCardIconLarge largeIconPrefab;

        [SerializeField]
        private RectTransform iconRoot;

        /// <summary>サイズ調整倍率</summary>
        [SerializeField]
        private float iconScale = 1.3f;

        [SerializeField]
        private Button tapField;

        [SerializeField]
        private Button skipButton;

        [SerializeField]
        private GameObject contentRoot;

        [SerializeField]
        private BoneFollowerGraphic contentBoneFollwer;

        [SerializeField]
        private SpineSlotColorFollower contentColorFollower;

        [SerializeField]
        private GameObject kakeraRoot;

        [SerializeField]
        private PieceIcon pieceIconPrefab;

        /// <summary>カチャカチャ音が終わるまでの時間</summary>
        [SerializeField]
        private float disclosureTime = 1.4f;

        [SerializeField]
        private List<DirectionData> directionDataList;

        [SerializeField]
        private GashaSEPlayer sePlayer;


        private float openTimer = 0f;

        private List<GameObject> activatedObjects = new List<GameObject>();

        private List<SpineUIController> currentPlayAnimations = new List<SpineUIController>();

        private int currentOpenIndex = 0;

        private GashaDirectionData directionData;

        private Dictionary<DirectionType, Action> completeProcesses = new Dictionary<DirectionType, Action>();

        private CompositeDisposable contentActivateDisposer = new CompositeDisposable();

        private SkillCardIconLarge skillCardIcon;
        private PieceIcon kakeraIcon;

        private Action onComplete;

        private Action onClicked;


        public override void OnOpen()
        {
            base.OnOpen();
            skillCardIcon = GameObject.Instantiate(largeIconPrefab, iconRoot, false);
        }

        void Update()
        {
            openTimer += Time.deltaTime;
        }


        public void Play(GashaDirectionData directionData, Action onComplete)
        {
            this.onComplete = onComplete;
            this.directionData = directionData;

            tapField.onClick.AddListener(OnClick);
            skipButton.onClick.AddListener(CloseWindow);

            completeProcesses.Add(DirectionType.TapStart, () =>
            {
                PlayDirectionData(DirectionType.TapWait, () =>
                {
                    PlayDirectionData(DetermineDoorDirection(), null);
                    sePlayer.PlayTapSe();
                });
            });

            // タップ待ち
            completeProcesses.Add(DirectionType.TapWait, () =>
            {
            });

            // ドア演出終了
            completeProcesses.Add(DirectionType.DoorRarity3, () =>
            {
                ToNextOpenDirection(true);
            });

            // ドア演出終了
            completeProcesses.Add(DirectionType.DoorRarity4, () =>
            {
                ToNextOpenDirection(true);
            });

            // ドア演出終了
            completeProcesses.Add(DirectionType.DoorRarity5, () =>
            {
                ToNextOpenDirection(true);
            });

            completeProcesses.Add(DirectionType.OpenRarity3, () =>
            {
                // クリック受付を解除（次のRarityの演出に移行するため、再度クリック処理をセットする）
                onClicked = null;
                Observable.TimerFrame(1).Subscribe(_ => ToNextOpenDirection());
            });

            completeProcesses.Add(DirectionType.OpenRarity4, () =>
            {
                // クリック受付を解除（次のRarityの演出に移行するため、再度クリック処理をセットする）
                onClicked = null;
                Observable.TimerFrame(1).Subscribe(_ => ToNextOpenDirection());
            });

            completeProcesses.Add(DirectionType.OpenRarity5, () =>
            {
                // クリック受付を解除（次のRarityの演出に移行するため、再度クリック処理をセットする）
                onClicked = null;
                Observable.TimerFrame(1).Subscribe(_ => ToNextOpenDirection());
            });

            completeProcesses.Add(DirectionType.OepnRarity5Alert, () =>
            {
                PlayOpenDirection(DirectionType.OpenRarity5);
            });

            completeProcesses.Add(DirectionType.Kakera, () =>
            {

            });


            PlayDirectionData(DirectionType.TapStart, null);

        }

        void OnClick()
        {
            if (onClicked != null)
            {
                onClicked();
            }
        }

        void ToNextOpenDirection(bool isFirst = false)
        {
            if (isFirst == false)
            {
                currentOpenIndex++;
            }
            if (currentOpenIndex >= directionData.items.Count)
            {
                CloseWindow();
                return;
            }
            skillCardIcon.SetUp(new SkillCardId(directionData.items[currentOpenIndex].cardId), 1, null);
            var openDirectionType = DetermineOpenDirection();
            if (openDirectionType != DirectionType.OepnRarity5Alert)
            {
                PlayOpenDirection(openDirectionType);
            }
            else
            {
                PlayDirectionData(openDirectionType, null);
            }
        }

        void PlayOpenDirection(DirectionType directionType)
        {
            openTimer = 0f;
            PlayDirectionData(directionType, OnClickProcessOfOpenDirection);
            PlayPieceDirection(true);
        }

        void PlayPieceDirection(bool toDelay)
        {
            var item = directionData.items[currentOpenIndex];
            if (item.pieceId == null)
            {
                return;
            }
            if (kakeraIcon == null)
            {
                kakeraIcon = Instantiate(pieceIconPrefab, kakeraRoot.transform, false);
                kakeraIcon.transform.localScale = Vector3.one * iconScale;
            }
            kakeraIcon.Set(item.pieceId, item.pieceCount);

            if (toDelay)
            {
                Observable.Timer(TimeSpan.FromSeconds(disclosureTime)).Subscribe(_ =>
                {
                    PlayDirectionData(DirectionType.Kakera, null, true);
                }).AddTo(contentActivateDisposer);
            }
            else
            {
                PlayDirectionData(DirectionType.Kakera, null, true);
            }
        }

        void OnClickProcessOfOpenDirection()
        {
            sePlayer.SkipDirection();
            if (openTimer >= disclosureTime)
            {
                // カチャカチャ音後のアニメーションなら上記時点のTackTimeを大幅に進ませ、ループしているアニメーションを再生終了させる
                var currents = new List<SpineUIController>(this.currentPlayAnimations);
                foreach (var controller in currents)
                {
                    controller.Skeleton.AnimationState.GetCurrent(0).TrackTime = 99999f;
                    controller.Skeleton.AnimationState.Apply(controller.Skeleton.Skeleton);
                }
            }
            else
            {
                openTimer = disclosureTime;
                var currents = new List<SpineUIController>(this.currentPlayAnimations);
                foreach (var controller in currents)
                {
                    controller.Skeleton.AnimationState.GetCurrent(0).TrackTime = disclosureTime;
                    controller.Skeleton.AnimationState.Apply(controller.Skeleton.Skeleton);
                }
                PlayPieceDirection(false);
                contentActivateDisposer.Clear();
            }
        }

        DirectionType DetermineDoorDirection()
        {
            switch (directionData.openDoorDirectionGrade)
            {
                case SkillCardRarity.SR:
                    return DirectionType.DoorRarity3;
                case SkillCardRarity.HR:
                    return DirectionType.DoorRarity4;
                case SkillCardRarity.Angel:
                    return DirectionType.DoorRarity5;
            }
            return DirectionType.None;
        }

        DirectionType DetermineOpenDirection()
        {
            switch (directionData.items[currentOpenIndex].cardRarity)
            {
                case SkillCardRarity.SR:
                    return DirectionType.OpenRarity3;
                case SkillCardRarity.HR:
                    return DirectionType.OpenRarity4;
                case SkillCardRarity.Angel:
                    return DirectionType.OepnRarity5Alert;
            }
            return DirectionType.None;
        }


        void PlayDirectionData(DirectionType directionType, Action onClicked, bool inParallel = false)
        {
            if (inParallel == false)
            {
                this.onClicked = onClicked;

                activatedObjects.ForEach(x => x.SetActive(false));
                activatedObjects.Clear();
                currentPlayAnimations.Clear();
                contentActivateDisposer.Clear();
            }

            sePlayer.PlaySpineStartSe(directionType);

            var directionData = FindDirectionData(directionType);

            foreach (var item in directionData.playDataList)
            {
                item.controller.Loop = item.looping;
                item.controller.Play(item.animationName,
                                     item == directionData.playDataList.First() ? completeProcesses[directionType] : null
                                    );
                item.controller.gameObject.SetActive(true);
                activatedObjects.Add(item.controller.gameObject);
                currentPlayAnimations.Add(item.controller);
            }

            if (directionData.contentFollowGraphic)
            {
                contentBoneFollwer.SkeletonGraphic = directionData.contentFollowGraphic;
                contentColorFollower.SkeletonGraphic = directionData.contentFollowGraphic;
                contentRoot.SetActive(true);
                activatedObjects.Add(contentRoot);
            }

            if (directionType == DirectionType.Kakera)
            {
                kakeraRoot.SetActive(true);
                activatedObjects.Add(kakeraRoot);
            }
        }

        DirectionData FindDirectionData(DirectionType requestType)
        {
            return directionDataList.FirstOrDefault(x => x.directionType == requestType);
        }

        public override void OnClose()
        {
            if (onComplete != null)
            {
                onComplete();
            }
            contentActivateDisposer.Dispose();
            Destroy(gameObject);
        }

        public override bool OnBackKey()
        {
            OnClick();
            return true;
        }
    }
}
