using UnityEngine;
using System.Collections;
using Poly2Tri;
using System.Collections.Generic;
using System;

namespace SolsaNor
{
	class FracturePiece
	{
		private PieceStatistics _stats = new PieceStatistics();

		public Vector3 MinBounds {get; private set;}
		public Vector3 MaxBounds {get; private set;}
		
		public DynamicArray<Double3> Positions;	// Make sure to update _positionOffsets when this is changed
		public DynamicArray<Vector3> Normals;
		public DynamicArray<Vector4> Tangents;
		public DynamicArray<Vector2> UV;
		public DynamicArray<Vector2> UV2;
		public DynamicArray<Color> Colors;
		public DynamicArray<Color32> Colors32;
		public DynamicArray<int>[] Triangles;
		private DynamicArray<int> _positionOffsets;
		public List<GameObject> DebugOutlines;
		
		/// <summary>
		/// Positions and Triangles must be non-null. Other streams are copied only when present.
		/// DebugOutlines starts empty rather than shared, and _positionOffsets is rebuilt on the
		/// next CleanMesh.
		/// </summary>
		public FracturePiece Clone()
		{
			FracturePiece clone = new FracturePiece();
			// Shallow copy OK, given Vector3 is a struct
			clone.DebugOutlines = new List<GameObject>();
			clone.Positions = new DynamicArray<Double3>(Positions);
			if (Normals != null)
			{
				clone.Normals = new DynamicArray<Vector3>(Normals);
			}
			if (Tangents != null)
			{
				clone.Tangents = new DynamicArray<Vector4>(Tangents);
			}
			if (UV != null)
			{
				clone.UV = new DynamicArray<Vector2>(UV);
			}
			if (UV2 != null)
			{
				clone.UV2 = new DynamicArray<Vector2>(UV2);
			}
			if (Colors != null)
			{
				clone.Colors = new DynamicArray<Color>(Colors);
			}
			if (Colors32 != null)
			{
				clone.Colors32 = new DynamicArray<Color32>(Colors32);
			}
			clone.Triangles = new DynamicArray<int>[Triangles.Length];
			for (int i = 0; i < clone.Triangles.Length; i++)
			{
				clone.Triangles[i] = new DynamicArray<int>(Triangles[i]);
			}
			return clone;			
		}

		/// <summary>
		/// Unity's Destroy defers removal to the end of the frame. The list is cleared at once so
		/// no stale reference is reused.
		/// </summary>
		public void ClearOutlines()
		{
			if (DebugOutlines != null)
			{
				for (int i=0; i < DebugOutlines.Count; i++)
				{
					GameObject.Destroy(DebugOutlines[i]);
				}
				DebugOutlines.Clear();
			}
		}
		
		public void Slice(ref Plane plane, bool removeUpper)
		{
			FractureEdgeGraph graph = FractureEdgeGraphPool.Instance.GetInstance();
			
			List<FractureVertex> addedVertices = new List<FractureVertex>();
			List<Double3> normals = new List<Double3>();
			
			// Starts inverted so the first cut point sets both corners. If nothing is cut they
			// stay inverted.
			Double2 bottomLeft = new Double2(double.MaxValue, double.MaxValue);
			Double2 topRight = new Double2(double.MinValue, double.MinValue);

			_stats.StartMeasuringClipTime();
			// Unity planes satisfy dot(n, p) + distance = 0, so normal * -distance is a point on
			// the plane. The inverse maps object space into plane space, where x and y are the 2D
			// cap coordinates.
			DoubleMatrix planeMatrix = new DoubleMatrix(plane.normal * -plane.distance, plane.normal);
			DoubleMatrix inverseMatrix = planeMatrix.inverse;

			// The dynamic array of added vertices is filled with FractureVertices in groups of 2, e.g. in one loop, Vertex 0 and Vertex 1 are cut points, and Vertex 2 & 3 are in another.
			// affectedTriIndices contains lists of triangles which were all created from the same original triangle, each list being for one sub-mesh index
			
			DynamicArray<int> addedTris = new DynamicArray<int>();
			// Per sub-mesh, the start offsets in tris of every triangle that touches the cut,
			// including the ones appended from addedTris. The edge graph reads these.
			DynamicArray<int>[] affectedTriIndices = new DynamicArray<int>[Triangles.Length];

			for (int sMesh = 0; sMesh < Triangles.Length; sMesh++)
			{
				DynamicArray<int> tris = Triangles[sMesh];
				addedTris.Clear();

				affectedTriIndices[sMesh] = new DynamicArray<int>();

				int count = tris.Count;
				for (int t = 0; t < count; t += 3)
				{
					int v0 = tris[t];
					int v1 = tris[t + 1];
					int v2 = tris[t + 2];
					Double3 p0 = Positions[v0];
					Double3 p1 = Positions[v1];
					Double3 p2 = Positions[v2];
					double d0 = p0.DistanceToPlane(ref plane);
					double d1 = p1.DistanceToPlane(ref plane);
					double d2 = p2.DistanceToPlane(ref plane);
					// A vertex exactly on the plane (distance 0) counts as upper.
					bool p0Under = d0 < 0;	// We can just have >= so vertices on plane will be kept no matter what
					bool p1Under = d1 < 0;
					bool p2Under = d2 < 0;

					// If all verts are on the wrong side we don't need to deal with this triangle: detail removed.
					// If no verts are on the wrong side we don't need to deal with this triangle: detail kept.
					if (!(p0Under && p1Under && p2Under && removeUpper) &&
					    (p0Under || p1Under || p2Under || removeUpper))
					{
						// If all verts are on the wrong side we just need to remove the triangle, nothing more complex required
						if ((p0Under && p1Under && p2Under) ||
						    (!p0Under && !p1Under && !p2Under))
						{
							// Swap-remove. The last live triangle overwrites this one and count
							// shrinks. Slots past count hold stale data until the appended
							// triangles reuse them or RemoveRange drops them.
							tris[t] = tris[count - 3];
							tris[t + 1] = tris[count - 3 + 1];
							tris[t + 2] = tris[count - 3 + 2];
							count -= 3;

							// Step back so the triangle just moved into slot t is tested too. When
							// t was already the last triangle this copies it onto itself and the
							// loop ends.
							t -= 3;
							// The triangle we pushed from the end has to be processed

							continue;
						}

						// Add to the sub mesh list of triangles during cutting later
						affectedTriIndices[sMesh].Add(t);

						// Calculate the intersections and the point along both triangle edges they exist, storing in new vertex structures
						FractureVertex newV0 = new FractureVertex();
						FractureVertex newV1 = new FractureVertex();
						// Picks the corner alone on its side of the plane. Example: under flags
						// (true, false, false) give 0, (false, true, false) give 1 and (true,
						// true, false) give 2.
						int outcastVertIdx = (p0Under ^ p1Under) ? ((p0Under ^ p2Under) ? 0 : 1) : 2;
						switch (outcastVertIdx)
						{
							case 0:
							{
								// Fraction along v0→v1 where the signed distance reaches zero.
								// Example: d0 = -1, d1 = 3 gives 0.25. The outcast differs in side
								// from the other corner, so the denominator is never zero.
								double s0 = d0 / (d0 - d1);
								double s1 = d0 / (d0 - d2);
								FillVertices(ref newV0, ref newV1, v0, v1, v2, s0, s1);
								// True when the outcast corner lies on the side being removed.
								// CutTriangle then swaps it for a cut point and adds a second
								// triangle to cover the remaining quad. Otherwise the outcast is
								// kept and its two partners are replaced.
								bool removeV0 = (p0Under && !removeUpper) || (!p0Under && removeUpper);
								CutTriangle(tris, addedTris, t, outcastVertIdx, v0, v1, v2, removeV0, ref newV0, ref newV1, out newV0.Index, out newV1.Index);
								break;
							}
							
							case 1:
							{
								double s0 = d1 / (d1 - d0);
								double s1 = d1 / (d1 - d2);
								FillVertices(ref newV0, ref newV1, v1, v2, v0, s1, s0);
								bool removeV1 = (p1Under && !removeUpper) || (!p1Under && removeUpper);
								// Arguments are reordered so CutTriangle's first new vertex lies
								// on the edge toward the lower-numbered remaining corner (v0 here,
								// v1 in case 0). The corner it writes and the winding of the added
								// triangle depend on this.
								CutTriangle(tris, addedTris, t, outcastVertIdx, v1, v0, v2, removeV1, ref newV1, ref newV0, out newV1.Index, out newV0.Index);
								break;
							}
							
							default:
							{
								double s0 = d2 / (d2 - d0);
								double s1 = d2 / (d2 - d1);
								FillVertices(ref newV0, ref newV1, v2, v0, v1, s0, s1);
								bool removeV2 = (p2Under && !removeUpper) || (!p2Under && removeUpper);
								CutTriangle(tris, addedTris, t, outcastVertIdx, v2, v0, v1, removeV2, ref newV0, ref newV1, out newV0.Index, out newV1.Index);
								break;
							}
						}
					
						// Calculate the bottom left and top right point of the 2D graph.
						Double3 xFormV0 = inverseMatrix.MultiplyPoint(newV0.Position);
						Double3 xFormV1 = inverseMatrix.MultiplyPoint(newV1.Position);
						bottomLeft.x = System.Math.Min(xFormV0.x, bottomLeft.x);
						bottomLeft.y = System.Math.Min(xFormV0.y, bottomLeft.y);
						topRight.x = System.Math.Max(xFormV0.x, topRight.x);
						topRight.y = System.Math.Max(xFormV0.y, topRight.y);

						bottomLeft.x = System.Math.Min(xFormV1.x, bottomLeft.x);
						bottomLeft.y = System.Math.Min(xFormV1.y, bottomLeft.y);
						topRight.x = System.Math.Max(xFormV1.x, topRight.x);
						topRight.y = System.Math.Max(xFormV1.y, topRight.y);

						// Record the new verts for adding to the edge graph later
						newV0.PlanePos = new Double2(xFormV0.x, xFormV0.y);
						newV1.PlanePos = new Double2(xFormV1.x, xFormV1.y);
						addedVertices.Add(newV0);
						addedVertices.Add(newV1);
						// Unnormalised face normal of the original triangle. Only its direction is
						// used, in the edge-orientation test below. Entry i pairs with
						// addedVertices 2i and 2i+1.
						normals.Add(Double3.Cross(p1 - p0, p2 - p0));
					}
				}

				// Add any added triangles to the main array
				for (int i = 0; i < addedTris.Count; i += 3)
				{
					// Reuse tail slots freed by swap-removal before growing the array.
					if (count < tris.Count)
					{
						tris[count] = addedTris[i];
						tris[count + 1] = addedTris[i + 1];
						tris[count + 2] = addedTris[i + 2];
					}
					else
					{
						tris.Add(addedTris[i]);
						tris.Add(addedTris[i + 1]);
						tris.Add(addedTris[i + 2]);
					}
					affectedTriIndices[sMesh].Add(count);
					count += 3;
				}
				// Remove any remaining tris (that were pushed to the end but not used)
				if (count < tris.Count)
				{
					tris.RemoveRange(count, tris.Count - count);
				}
			}
		
			_stats.StopMeasuringClipTime();
			_stats.StartMeasuringBuildEdgesTime();
			graph.SetTriangles(Positions, Triangles, affectedTriIndices, bottomLeft, topRight);
			
			// Add edges for the new points created from cutting, ensuring they go around the normal of the plane correctly
			for (int i=0; i < normals.Count; i++)
			{
				Double3 n = normals[i];
				Double3 v0 = addedVertices[i * 2].Position;
				Double3 v1 = addedVertices[i * 2 + 1].Position;
				Double2 v0Proj = addedVertices[i * 2].PlanePos;
				Double2 v1Proj = addedVertices[i * 2 + 1].PlanePos;
				Double3 edge = (v1 - v0);
				// Orients each cut segment by the sign of (edge × face normal) · plane normal.
				// This makes every segment run the same way around the plane normal, which
				// BuildLoops relies on when it joins and classifies loops.
				if (Double3.Dot(plane.normal, Double3.Cross(edge, n)) > 0)
				{
					graph.AddEdge(addedVertices[i * 2].Index, v0Proj, addedVertices[i * 2 + 1].Index, v1Proj);
				}
				else
				{
					graph.AddEdge(addedVertices[i * 2 + 1].Index, v1Proj, addedVertices[i * 2].Index, v0Proj);
				}
			}
			_stats.StopMeasuringBuildEdgesTime();
			
			_stats.StartMeasuringReduceTime();
			graph.BuildLoops(ref plane);
			_stats.StopMeasuringReduceTime();

			_stats.StartMeasuringFillTime();
			FillPolygon(ref plane, removeUpper, graph);
			_stats.StopMeasuringFillTime();

			// Remove unused verts now and re-index triangles
			CleanMesh();
			
			FractureEdgeGraphPool.Instance.Release(graph);
		}
		
		/// <summary>
		/// Compacts vertex streams to the vertices referenced by Triangles, then remaps indices.
		/// Every non-null, non-empty stream must have the same length as Positions.
		/// </summary>
		public void CleanMesh()
		{
			_stats.StartMeasuringCleanTime();
			
			// Create an offset array for indexing any previously unused vertices
			if (_positionOffsets == null)
			{
				_positionOffsets = new DynamicArray<int>(Positions.Count);
			}
			// Ensure it is exactly the same size as the position array
			if (_positionOffsets.Count < Positions.Count)
			{
				if (_positionOffsets.Capacity < Positions.Count)
				{
					_positionOffsets.Capacity = Positions.Count;
				}
				while (_positionOffsets.Count < Positions.Count)
				{
					_positionOffsets.Add(0);
				}
			}
			else if (_positionOffsets.Count > Positions.Count)
			{
				int removeCount = _positionOffsets.Count - Positions.Count;
				_positionOffsets.RemoveRange(_positionOffsets.Count - removeCount, removeCount);
			}
			
			// Reset all the offsets to be '-1' meaning unused
			for (int i = 0; i < _positionOffsets.Count; i++)
			{
				_positionOffsets[i] = -1;
			}
			
			// Set all positions in the offset array to zero for those which are in use - we will build up an index-to-index map in the next loop
			for (int i = 0; i < Triangles.Length; i++)
			{
				for (int j = 0; j < Triangles[i].Count; j++)
				{
					_positionOffsets[Triangles[i][j]] = 0;
				}
			}
			
			// Counts unused vertices seen so far. Each used vertex moves back by that amount, and
			// since i - offset ≤ i it never overwrites an unread entry. Example: used, unused,
			// used gives offsets 0, -1, 1, and vertex 2 moves to 1.
			int offset = 0;
			
			// Build up an index map for each of the vertices which will be removed, for quick re-mapping of triangles afterwards
			// Simultaneously swap all used verts to be in front of the unused vertices (the last step)
			for (int i = 0; i < _positionOffsets.Count; i++)
			{
				if (_positionOffsets[i] == 0)
				{
					_positionOffsets[i] = offset;

					// Copy back the used vertices to the beginning of the array
					Positions[i - offset] = Positions[i];
					if (Normals != null && Normals.Count > 0)
					{
						Normals[i - offset] = Normals[i];
					}
					if (Tangents != null && Tangents.Count > 0)
					{
						Tangents[i - offset] = Tangents[i];
					}
					if (UV != null && UV.Count > 0)
					{
						UV[i - offset] = UV[i];
					}
					if (UV2 != null && UV2.Count > 0)
					{
						UV2[i - offset] = UV2[i];
					}
					if (Colors != null && Colors.Count > 0)
					{
						Colors[i - offset] = Colors[i];
					}
					if (Colors32 != null && Colors32.Count > 0)
					{
						Colors32[i - offset] = Colors32[i];
					}
				}
				else
				{
					offset++;
				}
			}
			
			// Now remove the unused verts all at once.
			
			if (offset > 0)
			{
				// After compaction the unused vertices are exactly the last offset entries.
				Positions.RemoveRange(Positions.Count - offset, offset);
				if (Normals != null && Normals.Count > 0)
				{
					Normals.RemoveRange(Normals.Count - offset, offset);
				}
				if (Tangents != null && Tangents.Count > 0)
				{
					Tangents.RemoveRange(Tangents.Count - offset, offset);
				}
				if (UV != null && UV.Count > 0)
				{
					UV.RemoveRange(UV.Count - offset, offset);
				}
				if (UV2 != null && UV2.Count > 0)
				{
					UV2.RemoveRange(UV2.Count - offset, offset);
				}
				if (Colors != null && Colors.Count > 0)
				{
					Colors.RemoveRange(Colors.Count - offset, offset);
				}
				if (Colors32 != null && Colors32.Count > 0)
				{
					Colors32.RemoveRange(Colors32.Count - offset, offset);
				}
			}
			
			// Loops through all the triangle arrays and remap indexes using the new offsets.
			for (int i = 0; i < Triangles.Length; i++)
			{
				for (int j = 0; j < Triangles[i].Count; j++)
				{
					// Unused entries keep -1 but no triangle points at them, so only real shifts
					// are subtracted.
					Triangles[i][j] -= _positionOffsets[Triangles[i][j]];
				}
			}
			_stats.StopMeasuringCleanTime();
		}
	
		/// <summary>
		/// Caps the cut with triangulated loops. Every cap triangle gets three fresh vertices with
		/// a flat plane normal, so cap vertices are never shared with the side faces.
		/// </summary>
		private void FillPolygon(ref Plane plane, bool removeUpper, FractureEdgeGraph edgeGraph)
		{
			// Get all new loops
			var loops = edgeGraph.Loops;

			// Build a list of 2D polygons
			var polygons = new DynamicArray<Polygon>();
			var outerPoints = new List<List<PolygonPoint>>();

			// Create outer polys first
			for (int i = 0; i < loops.Count; i++)
			{
				if (!loops[i].Hole && loops[i].Closed)
				{
					List<PolygonPoint> pts = loops[i].GetPoints();
					if (pts.Count > 2)
					{
						Polygon poly = new Polygon(pts);
						polygons.Add(poly);
						outerPoints.Add(pts);
					}
				}
			}

			// Then create inner ones, and add to outer ones
			for (int i = 0; i < loops.Count; i++)
			{
				if (loops[i].Hole && loops[i].Closed)
				{
					List<PolygonPoint> pts = loops[i].GetPoints();
					if (pts.Count > 2)
					{
						Polygon poly = new Polygon(pts);
						// Each hole is added only to the outer polygons that contain its first point
						// (even-odd rule: a ray to +x crosses the outer loop an odd number of times).
						for (int j = 0; j < polygons.Count; j++)
						{
							List<PolygonPoint> outer = outerPoints[j];
							bool inside = false;
							for (int k = 0, l = outer.Count - 1; k < outer.Count; l = k++)
							{
								if ((outer[k].Y > pts[0].Y) != (outer[l].Y > pts[0].Y) &&
								    pts[0].X < (outer[l].X - outer[k].X) * (pts[0].Y - outer[k].Y) / (outer[l].Y - outer[k].Y) + outer[k].X)
								{
									inside = !inside;
								}
							}
							if (inside)
							{
								polygons[j].AddHole(poly);
							}
						}
					}
				}
			}

			// Now triangulate all polys
			for (int i = 0; i < polygons.Count; i++)
			{
				try
				{
					_stats.StartMeasuringTriangulateTime();
					P2T.Triangulate(polygons[i]);
					_stats.StopMeasuringTriangulateTime();
				}
				catch (Exception)
				{
					// A polygon the triangulator rejects is skipped, leaving that part of the cap
					// open.
					continue;
				}

				IList<DelaunayTriangle> tris = polygons[i].Triangles;

				// Now add the triangles back in
				for (int j = 0; j < tris.Count; j++)
				{
					Double2 triPt1 = new Double2(tris[j].Points[0].X, tris[j].Points[0].Y);
					Double2 triPt2 = new Double2(tris[j].Points[1].X, tris[j].Points[1].Y);
					Double2 triPt3 = new Double2(tris[j].Points[2].X, tris[j].Points[2].Y);
					// Maps a 2D triangulation point back to its graph vertex. A triangle with any
					// unmatched point is dropped.
					FractureEdgeVertex vert0 = edgeGraph.FindVertex(triPt1);
					if (vert0 != null)
					{
						FractureEdgeVertex vert1 = edgeGraph.FindVertex(triPt2);
						if (vert1 != null)
						{
							FractureEdgeVertex vert2 = edgeGraph.FindVertex(triPt3);
							if (vert2 != null)
							{
								Double3 v0Pos = vert0.ObjectPos;
								Double3 v1Pos = vert1.ObjectPos;
								Double3 v2Pos = vert2.ObjectPos;

								Positions.Add(v0Pos);
								Positions.Add(v1Pos);
								Positions.Add(v2Pos);
								if (Normals != null)
								{
									Normals.Add(removeUpper ? plane.normal : -plane.normal);
									Normals.Add(removeUpper ? plane.normal : -plane.normal);
									Normals.Add(removeUpper ? plane.normal : -plane.normal);
								}
								// Stub attributes keep every present stream the same length as
								// Positions.
								if (Tangents != null)
								{
									Tangents.Add(Vector4.zero);
									Tangents.Add(Vector4.zero);
									Tangents.Add(Vector4.zero);
								}
								if (UV != null)
								{
									UV.Add(Vector2.zero);
									UV.Add(Vector2.zero);
									UV.Add(Vector2.zero);
								}
								if (UV2 != null)
								{
									UV2.Add(Vector2.zero);
									UV2.Add(Vector2.zero);
									UV2.Add(Vector2.zero);
								}
								if (Colors != null)
								{
									Colors.Add(Color.white);
									Colors.Add(Color.white);
									Colors.Add(Color.white);
								}
								if (Colors32 != null)
								{
									Colors32.Add(Color.white);
									Colors32.Add(Color.white);
									Colors32.Add(Color.white);
								}
								// Winding is reversed when the upper side is kept, so the face
								// points the same way as its normal. Caps always go to the last
								// sub-mesh.
								if (removeUpper)
								{
									Triangles[Triangles.Length - 1].Add(Positions.Count - 3);
									Triangles[Triangles.Length - 1].Add(Positions.Count - 2);
									Triangles[Triangles.Length - 1].Add(Positions.Count - 1);
								}
								else
								{
									Triangles[Triangles.Length - 1].Add(Positions.Count - 3);
									Triangles[Triangles.Length - 1].Add(Positions.Count - 1);
									Triangles[Triangles.Length - 1].Add(Positions.Count - 2);
								}
							}
						}
					}
				}
			}
		}
		
		// Calculates all the new verts for a cut edge in the triangle (it should only ever be a line)
		private void FillVertices(	ref FractureVertex vert1, ref FractureVertex vert2,
									int v0, int v1, int v2, double s1, double s2)
		{
			// Unity's Lerp overloads take float, so the fractions are narrowed. Positions stay in
			// double.
			float sNormal1 = (float)s1;
			float sNormal2 = (float)s2;
			
			vert1.Position = Double3.Lerp(Positions[v0], Positions[v1], s1);
			vert2.Position = Double3.Lerp(Positions[v0], Positions[v2], s2);
			if (Normals != null)
			{
				vert1.Normal = Vector3.Lerp(Normals[v0], Normals[v1], sNormal1).normalized;
				vert2.Normal = Vector3.Lerp(Normals[v0], Normals[v2], sNormal2).normalized;
			}
			if (Tangents != null)
			{
				// Only xyz is a direction: w is the handedness (plus or minus one), kept from v0.
				vert1.Tangent = Vector4.Lerp(Tangents[v0], Tangents[v1], sNormal1);
				vert2.Tangent = Vector4.Lerp(Tangents[v0], Tangents[v2], sNormal2);
				vert1.Tangent.w = 0;
				vert2.Tangent.w = 0;
				vert1.Tangent = vert1.Tangent.normalized;
				vert2.Tangent = vert2.Tangent.normalized;
				vert1.Tangent.w = Tangents[v0].w;
				vert2.Tangent.w = Tangents[v0].w;
			}
			if (UV != null)
			{
				vert1.UV = Vector2.Lerp(UV[v0], UV[v1], sNormal1);
				vert2.UV = Vector2.Lerp(UV[v0], UV[v2], sNormal2);
			}
			if (UV2 != null)
			{
				vert1.UV2 = Vector2.Lerp(UV2[v0], UV2[v1], sNormal1);
				vert2.UV2 = Vector2.Lerp(UV2[v0], UV2[v2], sNormal2);
			}
			if (Colors != null)
			{
				vert1.Color = Color.Lerp(Colors[v0], Colors[v1], sNormal1);
				vert2.Color = Color.Lerp(Colors[v0], Colors[v2], sNormal2);
			}
			if (Colors32 != null)
			{
				vert1.Color32 = Color32.Lerp(Colors32[v0], Colors32[v1], sNormal1);
				vert2.Color32 = Color32.Lerp(Colors32[v0], Colors32[v2], sNormal2);
			}
		}
		
		// Re-maps the indices in the triangles array for all the triangles being the same as the one being cut
		private void CutTriangle(DynamicArray<int> tris, DynamicArray<int> addedTris, int triIdx, int outcastVert, int v0, int v1, int v2, bool removeV0,
		                         ref FractureVertex newV1, ref FractureVertex newV2, out int newV1Idx, out int newV2Idx)
		{
			// If inverse, we need to remove the triangle connected to the other 2 verts, and create 2 new ones to replace the outcast
			if (removeV0)
			{
				Positions.Add(newV1.Position);
				newV1Idx = Positions.Count - 1;
				Positions.Add(newV2.Position);
				newV2Idx = Positions.Count - 1;
				if (Normals != null)
				{
					Normals.Add(newV1.Normal);
					Normals.Add(newV2.Normal);
				}
				if (Tangents != null)
				{
					Tangents.Add(newV1.Tangent);
					Tangents.Add(newV2.Tangent);
				}
				if (UV != null)
				{
					UV.Add(newV1.UV);
					UV.Add(newV2.UV);
				}
				if (UV2 != null)
				{
					UV2.Add(newV1.UV2);
					UV2.Add(newV2.UV2);
				}
				if (Colors != null)
				{
					Colors.Add(newV1.Color);
					Colors.Add(newV2.Color);
				}
				if (Colors32 != null)
				{
					Colors32.Add(newV1.Color32);
					Colors32.Add(newV2.Color32);
				}

				switch (outcastVert)
				{
					case 0:
						tris[triIdx] = Positions.Count - 2;
						addedTris.Add(Positions.Count - 2);
						addedTris.Add(v2);
						addedTris.Add(Positions.Count - 1);
						break;
					case 1:
						tris[triIdx + 1] = Positions.Count - 2;
						addedTris.Add(Positions.Count - 2);
						addedTris.Add(Positions.Count - 1);
						addedTris.Add(v2);
						break;
					default:
						tris[triIdx + 2] = Positions.Count - 1;
						addedTris.Add(Positions.Count - 1);
						addedTris.Add(Positions.Count - 2);
						addedTris.Add(v1);
						break;
				}
			}
			// If non-inverted, we can re-use the outcast indices, and just create 2 new ones to append to the array
			else
			{
				Positions.Add(newV1.Position);
				newV1Idx = Positions.Count - 1;
				Positions.Add(newV2.Position);
				newV2Idx = Positions.Count - 1;
				if (Normals != null)
				{
					Normals.Add(newV1.Normal);
					Normals.Add(newV2.Normal);
				}
				if (Tangents != null)
				{
					Tangents.Add(newV1.Tangent);					
					Tangents.Add(newV2.Tangent);
				}
				if (UV != null)
				{
					UV.Add(newV1.UV);
					UV.Add(newV2.UV);
				}
				if (UV2 != null)
				{
					UV2.Add(newV1.UV2);
					UV2.Add(newV2.UV2);
				}
				if (Colors != null)
				{
					Colors.Add(newV1.Color);
					Colors.Add(newV2.Color);
				}
				if (Colors32 != null)
				{
					Colors32.Add(newV1.Color32);
					Colors32.Add(newV2.Color32);
				}
				switch (outcastVert)
				{
					case 0:
						tris[triIdx + 1] = Positions.Count - 2;
						tris[triIdx + 2] = Positions.Count - 1;
						break;
					case 1:
						tris[triIdx + 0] = Positions.Count - 2;
						tris[triIdx + 2] = Positions.Count - 1;
						break;
					default:
						tris[triIdx + 0] = Positions.Count - 2;
						tris[triIdx + 1] = Positions.Count - 1;
						break;
				}
			}
		}
	
		/// <summary>
		/// Only vertices referenced by a triangle count. With no triangles the MaxValue seeds cast
		/// to float, making MinBounds positive infinity and MaxBounds negative infinity.
		/// </summary>
		public void CalculateBounds()
		{
			Double3 minVector = new Double3(double.MaxValue, double.MaxValue, double.MaxValue);			
			Double3 maxVector = new Double3(double.MinValue, double.MinValue, double.MinValue);
			bool[] visited = new bool[Positions.Count];
			
			for (int i=0; i < Triangles.Length; i++)
			{
				DynamicArray<int> tris = Triangles[i];
				for (int j = 0; j < tris.Count; j++)
				{
					int index = tris[j];
					if (!visited[index])
					{
						visited[index] = true;
						minVector.x = Math.Min(minVector.x, Positions[index].x);
						minVector.y = Math.Min(minVector.y, Positions[index].y);
						minVector.z = Math.Min(minVector.z, Positions[index].z);
						maxVector.x = Math.Max(maxVector.x, Positions[index].x);
						maxVector.y = Math.Max(maxVector.y, Positions[index].y);
						maxVector.z = Math.Max(maxVector.z, Positions[index].z);
					}
				}
			}
			MinBounds = new Vector3((float)minVector.x, (float)minVector.y, (float)minVector.z);
			MaxBounds = new Vector3((float)maxVector.x, (float)maxVector.y, (float)maxVector.z);
		}

		/// <summary>
		/// Shifts referenced vertices so the bounds centre becomes the origin, and returns that
		/// centre so the caller can offset the object by the same amount.
		/// </summary>
		public Vector3 Recenter()
		{
			// Calculate bounds
			CalculateBounds();

			Vector3 center = (MinBounds + MaxBounds) * 0.5f;
			
			// Move all vertices to this new position - note we don't uselessly move position values that aren't in a triangle and being used
			bool[] visited = new bool[Positions.Count];
			
			for (int i=0; i < Triangles.Length; i++)
			{
				DynamicArray<int> tris = Triangles[i];
				for (int j = 0; j < tris.Count; j++)
				{
					int index = tris[j];
					if (!visited[index])
					{
						visited[index] = true;	
					}
				}
			}
			for (int i = 0; i < Positions.Count; i++)
			{
				if (visited[i])
				{
					Positions[i] = Positions[i] - center;						
				}
				else
				{
					// Unreferenced positions are zeroed rather than shifted. CleanMesh would drop
					// them anyway.
					Positions[i] = Vector3.zero;
				}
			}
			if (DebugOutlines != null)
			{
				for (int i=0; i < DebugOutlines.Count; i++)
				{
					// Debug outlines move by the same centre so they stay aligned with the mesh.
					DebugOutlines[i].GetComponent<DebugOutline>().Offset(center);
				}
			}
			
			return center;
		}
	}
}
