/*
 * Builds the level's floors from LevelConfig, top down, links each grid to the one below through
 * Next, and ticks every grid's breaking on each physics step; StopDestroy halts breaking on all
 * floors at once.
 */
using System.Collections.Generic;
using ru.alvivex.game.Data;
using UnityEngine;

namespace ru.alvivex.game.Level
{
    public class Level : MonoBehaviour
    {
        public GameObject TilePrefab;
        public float FloorsDistance = 4;
        public float TopFloorHeight = 14;
        public LevelConfig LevelConfig;

        private readonly List<Grid> _grids = new List<Grid>();

        /// <summary>
        /// One floor per form, grid 0 on top at TopFloorHeight, each next one FloorsDistance lower.
        /// </summary>
        public void Generate()
        {
            for (var i = 0; i < LevelConfig.FormConfigs.Count; i++)
            {
                // Each floor gets its own material, so its colour is independent of the others.
                var material = new Material(Shader.Find("Standard"));
                // Colours cycle: with 5 forms and 2 colours, floors 0, 2 and 4 share colour 0.
                material.color = LevelConfig.ColorConfigs[i % LevelConfig.ColorConfigs.Count].Color;
                var grid = new Grid(transform, TilePrefab, LevelConfig.FormConfigs[i],
                    TopFloorHeight - i * FloorsDistance, material);
                if (i > 0)
                {
                    // This chain lets StartDestroy(true) reach every lower floor.
                    _grids[i - 1].Next = grid;
                }

                _grids.Add(grid);
            }
        }

        public Grid GetGrid(int index)
        {
            return _grids[index];
        }

        public Vector3 GetRandomPosition()
        {
            // Picks a floor first, so each floor is equally likely whatever its tile count.
            return _grids[Random.Range(0, _grids.Count)].GetRandomPos();
        }

        public void StopDestroy()
        {
            foreach (var grid in _grids)
            {
                grid.StopDestroy();
            }
        }

        private void FixedUpdate()
        {
            foreach (var grid in _grids)
            {
                grid.Tick(Time.deltaTime);
            }
        }
    }
}
