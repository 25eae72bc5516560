/*
 * Loads a model and a motion for each character number through a ModelLoader parented to the
 * controller's transform, and stores them as the loader reports each one. When the loader signals
 * completion, each model in turn is assigned to the controller to set up its shadow. Then the
 * model and motion at the given index become active and OnCompleteLoadAll fires. After that,
 * switching hides the controller's current model and shows the chosen one, pointing the
 * controller's Model and Motion at it.
 */
namespace Galvezo.Character.Player
{
    using Galvezo.Character.Animation;
    using Galvezo.Character.Avatar;
    using Galvezo.Character.Model;
    using Galvezo.Environment;
    using System;
    using System.Collections.Generic;

    public class CharacterModelSet : IDisposable
    {
        // 全てのモデルロード完了通知
        public Action OnCompleteLoadAll;

        private AbstractController controller;
        /// <summary>
        /// Both dictionaries are keyed by the number the loader passes, and AddModel fills them
        /// together so their keys stay in step.
        /// </summary>
        private Dictionary<int, IModel> models = new Dictionary<int, IModel>();
        private Dictionary<int, Motion> motions = new Dictionary<int, Motion>();

        public CharacterModelSet(AbstractController controller)
        {
            this.controller = controller;
            this.ModelLoader = new ModelLoader(this.controller.transform);
            // Subscribed once here, so CompletedLoadAll runs when the loader reports that
            // everything is loaded.
            this.ModelLoader.OnCompletedAll += this.CompletedLoadAll;
        }

        public ModelLoader ModelLoader { get; private set; }

        // モデルリソース
        public Dictionary<int, IModel> Models
        {
            get
            {
                return models;
            }
        }

        // 使用終了時のメモリ解放処理
        public void Dispose()
        {
            // Only motions are cleared; models stay in their dictionary.
            foreach (Motion motion in motions.Values)
            {
                motion.Clear();
            }
        }

        // キャラのゲームオブジェクト生成
        public void LoadModels(int defaultIndex, Dictionary<int, CharacterSource> sources)
        {
            this.ModelLoader.LoadModels(defaultIndex, sources, this.AddModel);
        }

        private void AddModel(int number, IModel model, Motion motion)
        {
            // Dictionary.Add throws if the loader reports the same number twice.
            this.models.Add(number, model);
            this.motions.Add(number, motion);
        }

        private void CompletedLoadAll(int index)
        {
            //// シャドウ再設定処理
            ShadowBounds shadowBounds = this.controller.gameObject.GetComponent<ShadowBounds>();
            // InitializeShadow works on the controller's current Model, so each model is made
            // current in turn to set up its shadow against the same ShadowBounds.
            foreach (IModel model in this.models.Values)
            {
                this.controller.Model = model;
                this.controller.InitializeShadow(shadowBounds);
            }

            //// モデル/モーション設定、表示
            this.controller.Model = this.models[index];
            this.controller.Motion = this.motions[index];
            if (this.OnCompleteLoadAll != null)
            {
                this.OnCompleteLoadAll();
            }
        }

        // 指定したモデル番号のモデル表示を消します
        public void HideCharacterModel()
        {
            // Hides whatever model the controller currently points at, not one chosen by number.
            this.controller.Model.SetRendererEnabled(false);
        }
        public void HideCharacterModel(int number)
        {
            this.models[number].SetRendererEnabled(false);
        }

        // 指定したモデル番号のモデルを表示します
        public void ShowCharacterModel(int number)
        {
            // Numbers that were not loaded are ignored, and the controller keeps its current
            // model.
            if (models.ContainsKey(number) && motions.ContainsKey(number))
            {
                controller.Model = models[number];
                controller.Motion = motions[number];
                controller.Model.SetRendererEnabled(true);
                controller.ApplyShadowTargetModel();
            }
        }

        // 指定したキャラのモデルに切り替えます
        public void ChangeCharacterModel(int number)
        {
            // Hide runs while the controller still points at the old model, then Show repoints it;
            // for an unknown number the old model stays hidden and nothing is shown.
            HideCharacterModel();
            ShowCharacterModel(number);
        }

    }
}
