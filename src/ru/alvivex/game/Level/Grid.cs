/*
 * Builds one floor's tiles from its form rows and breaks them while destroying: Tile calls back
 * with Remove when it falls, and Level calls Tick each physics step. Level links floors top to
 * bottom through Next, so StartDestroy(true) spreads down the chain, while StopDestroy affects
 * this floor only.
 */
using System.Collections.Generic;
using ru.alvivex.game.Data;
using UnityEngine;

namespace ru.alvivex.game.Level
{
    /// <summary>
    /// One floor of tiles. While destroying, tiles stood on break and a random tile breaks every
    /// RandomBreakInterval seconds, so every match ends.
    /// </summary>
    public class Grid
    {
        private const float RandomBreakInterval = 1.5f;

        public Grid Next;
        public bool Destroying { get; private set; }
        private readonly List<Tile> _tiles = new List<Tile>();
        private float _breakTimer;

        public Grid(Transform parent, GameObject tilePrefab, FloorFormConfig form, float height, Material material)
        {
            var rows = form.Rows;
            var width = 0;
            foreach (var row in rows)
            {
                // The widest row fixes the centring, so shorter rows line up on their left ends.
                width = Mathf.Max(width, row.Length);
            }

            for (var r = 0; r < rows.Count; r++)
            {
                for (var c = 0; c < rows[r].Length; c++)
                {
                    if (rows[r][c] != 'X')
                    {
                        continue;
                    }

                    var tileObject = Object.Instantiate(tilePrefab);
                    tileObject.transform.SetParent(parent);
                    // Centred on the parent: for width 3 and 2 rows, cell (0,0) sits at x -1, z
                    // 0.5, and later rows run toward -z.
                    tileObject.transform.localPosition =
                        new Vector3(c - (width - 1) / 2f, height, (rows.Count - 1) / 2f - r);
                    tileObject.GetComponent<MeshRenderer>().sharedMaterial = material;
                    var tile = tileObject.GetComponent<Tile>();
                    tile.Grid = this;
                    _tiles.Add(tile);
                }
            }
        }

        public Vector3 GetRandomPos()
        {
            // Once every tile has fallen the list is empty and this indexing throws.
            return _tiles[Random.Range(0, _tiles.Count)].transform.position;
        }

        public void StartDestroy(bool withLowerFloors)
        {
            if (!Destroying)
            {
                Destroying = true;
                // A repeated call keeps the running timer, so the first random break stays one
                // interval after the first call.
                _breakTimer = RandomBreakInterval;
            }

            if (withLowerFloors && Next != null)
            {
                Next.StartDestroy(true);
            }
        }

        public void StopDestroy()
        {
            Destroying = false;
        }

        public void Remove(Tile tile)
        {
            _tiles.Remove(tile);
        }

        public void Tick(float deltaTime)
        {
            if (!Destroying || _tiles.Count == 0)
            {
                return;
            }

            _breakTimer -= deltaTime;
            if (_breakTimer <= 0)
            {
                // Adding the interval back keeps the long-run rate when a step overshoots the
                // timer.
                _breakTimer += RandomBreakInterval;
                // A tile that is already breaking ignores this, so such a pick breaks nothing new.
                _tiles[Random.Range(0, _tiles.Count)].Break();
            }
        }
    }
}
