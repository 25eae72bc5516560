/*
 * Wraps a NavMeshAgent with a fixed size, speed and area mask. Position and rotation updates are
 * turned off, so the agent never moves or turns the transform by itself.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class Agent
    {
        NavMeshAgent agent;

        public Agent(NavMeshAgent _agent, bool active = false)
        {
            agent = _agent;
            agent.radius = 0.3f;
            agent.height = 1.5f;
            agent.baseOffset = -0.1f;
            agent.speed = 4.3f;
            agent.areaMask = 1;
            Activate(active);
            agent.updatePosition = false;
            agent.updateRotation = false;
        }

        public NavMeshAgent NavAgent
        {
            get { return agent; }
        }

        public bool IsActive
        {
            get { return agent.enabled; }
        }

        public void Activate(bool active)
        {
            agent.enabled = active;
            // Warp moves the newly enabled agent's internal position to the transform's current
            // local position, so path queries start from where the character stands.
            if (active)
                agent.Warp(agent.transform.localPosition);
        }
    }
}
