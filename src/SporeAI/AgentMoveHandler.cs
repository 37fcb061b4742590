/*
 * Holds empty Start and Update methods and no fields or state.
 */
using UnityEngine;
using UnityEngine.AI;

namespace SporeAI
{
    public class AgentMoveHandler
	{

		private void Start()
		{
		}

		private void Update()
		{
		}
	}
}
