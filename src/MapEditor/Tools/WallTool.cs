/*
 * Lets the user draw walls as two-point lines. A left click outside the UI adds a rounded point to
 * the wall in progress, creating one if needed, and a right click starts a new wall object. Each
 * frame a preview line runs from the placed points to the cursor.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.MapEditor.Tools
{
    public class WallTool : MonoBehaviour, ITool
    {
        public GameObject Wall;

        private LineRenderer _preview;
        private LineRenderer _wall;
        private List<Vector3> _positions;

        private void Start()
        {
            _positions = new List<Vector3>();
            // The preview uses this object's own LineRenderer; each placed wall uses its own.
            _preview = GetComponent<LineRenderer>();
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
            {
                AddToWall(Camera.main.ScreenToWorldPoint(Input.mousePosition).RoundTo(0.5f));
            }
            else if (Input.GetMouseButtonDown(1))
            {
                NewWall();
            }
            
            DrawPreview();
        }

        private void DrawPreview()
        {
            var mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition).RoundTo(0.5f);
            mouse.z = 0;

            // Only a wall in progress is previewed; e.g. after one point the preview has two
            // positions, that point and the cursor.
            if (_wall != null)
            {
                _preview.positionCount = _positions.Count + 1;
                _preview.SetPositions(_positions.ToArray());
                _preview.SetPosition(_positions.Count, mouse);
            }
            else
            {
                _preview.positionCount = 0;
            }
        }

        private void NewWall()
        {
            _wall = Instantiate(Wall).GetComponent<LineRenderer>();
            _positions = new List<Vector3>();
        }

        private void AddToWall(Vector3 position)
        {
            if (_wall == null)
            {
                NewWall();
            }

            position.z = 0;
            _positions.Add(position);
            _wall.positionCount = _positions.Count;
            _wall.SetPositions(_positions.ToArray());

            // The second point finishes the wall; clearing _wall makes the next click start a new
            // one.
            if (_positions.Count >= 2)
            {
                _wall = null;
                _positions = new List<Vector3>();
            }
        }
    }
}
