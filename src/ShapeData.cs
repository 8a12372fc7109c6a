/*
 * Asset describing a shape as grid cells. Coordinates returns a new list holding its own cells
 * followed by the prototype's, gathered recursively, so callers can edit the result without
 * changing the asset.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "ShapeData.asset")]
public class ShapeData : ScriptableObject
{
   public ShapeDifficulty difficulty;

   [SerializeField]
   private ShapeData prototype;
   [SerializeField]
   private List<Vector2Int> coordinates;

   public ShapeData Prototype
   {
      get { return prototype; }
   }

   public List<Vector2Int> Coordinates
   {
      get
      {
         var shapeCoordinates = new List<Vector2Int>(coordinates);
         if (prototype)
         {
            shapeCoordinates.AddRange(prototype.Coordinates);
         }
         return shapeCoordinates;
      }
   }
}
