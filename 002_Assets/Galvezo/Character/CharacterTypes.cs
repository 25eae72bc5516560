/*
 * CharacterSource pairs a BaseModel string with a string-to-string Motions map, and the interfaces
 * expose a controller's model, motion and mover or a transform to anchor overhead or waist UI.
 */
using System.Collections.Generic;

namespace Galvezo.Character
{
    public struct CharacterSource
    {
        public string BaseModel;
        /// <summary>
        /// In a default CharacterSource, Motions is null, and copies of the struct share one
        /// dictionary instance.
        /// </summary>
        public Dictionary<string, string> Motions;
    }

    public interface IController
    {
        Galvezo.Character.Model.IModel Model { get; }
        Galvezo.Character.Animation.Motion Motion { get; }
        Galvezo.Character.Moving.Mover Mover { get; }
    }

    public interface IOverheadUIHolder
    {
        UnityEngine.Transform OverheadUIOrigin { get; }
    }

    public interface IWaistUIHolder
    {
        UnityEngine.Transform WaistUIOrigin { get; }
    }
}
