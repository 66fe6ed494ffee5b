/*
 * Builds ribbon meshes from pairs of points. CreateMeshBegan starts a child object with a
 * MeshFilter and MeshRenderer and stores the first pair. Each AddPointInMesh appends a pair plus
 * two triangles joining it to the previous pair. CreateMeshEnded records the object in m_MeshList
 * and resets the build state. Calls must go Began, then Add, then Ended, since Add uses the lists
 * Began creates. ClearMesh, also run on destroy, destroys every recorded object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshMaker : MonoBehaviour
{
    public static MeshMaker Create()
    {
        MeshMaker meshMaker = null;
        var obj = new GameObject("MeshMaker");
        meshMaker = obj.AddComponent<MeshMaker>();
        return meshMaker;
    }


    GameObject m_CurMakeMeshObj;//当前生成的网格

    Mesh m_CurMakeMesh;//当前实例化的网格实例

    List<Vector3> m_MakeMeshVertices;

    List<int> m_MakeMeshTriangles;

    List<GameObject> m_MeshList = new List<GameObject>();

    /// <summary>
    /// This counts quads already drawn in the current mesh; Ended resets it to 0.
    /// </summary>
    int m_CurMeshDrawSquares;//当前网格已画宽度    

    readonly int m_MeshVerticesMaxCount = 10000;//顶点数量


    public void CreateMeshBegan(Vector3 newPoint1, Vector3 newPoint2)
    {
        m_MakeMeshVertices = new List<Vector3>();
        m_MakeMeshTriangles = new List<int>();

        var tempMeshGo = new GameObject("Mesh");
        tempMeshGo.transform.SetParent(transform);
        tempMeshGo.transform.position = Vector3.zero;
        m_CurMakeMeshObj = tempMeshGo;
        //新建MeshFilter
        var meshFilter = tempMeshGo.AddComponent<MeshFilter>();
        //新建meshrender
        tempMeshGo.AddComponent<MeshRenderer>();
        //圈定新建网格
        m_CurMakeMesh = meshFilter.mesh;
        //新增顶点


        m_MakeMeshVertices.Add(newPoint1);
        m_MakeMeshVertices.Add(newPoint2);



    }

    public void AddPointInMesh(Vector3 newPoint1, Vector3 newPoint2)
    {
        Debug.Log("添加顶点到网格");
        //添加
        m_MakeMeshVertices.Add(newPoint1);
        m_MakeMeshVertices.Add(newPoint2);
        //给Mesh赋值
        m_CurMakeMesh.vertices = m_MakeMeshVertices.ToArray();

        //赋值Mesh的Index
        m_MakeMeshTriangles.Add(m_CurMeshDrawSquares * 2 + 1);
        m_MakeMeshTriangles.Add(m_CurMeshDrawSquares * 2);
        m_MakeMeshTriangles.Add(m_CurMeshDrawSquares * 2 + 2);
        m_MakeMeshTriangles.Add(m_CurMeshDrawSquares * 2 + 1);
        m_MakeMeshTriangles.Add(m_CurMeshDrawSquares * 2 + 2);
        m_MakeMeshTriangles.Add(m_CurMeshDrawSquares * 2 + 3);
        // With s quads drawn, the previous pair sits at vertices 2s and 2s+1 and the new pair at
        // 2s+2 and 2s+3, giving triangles (2s+1, 2s, 2s+2) and (2s+1, 2s+2, 2s+3); for s=0 these
        // are (1,0,2) and (1,2,3). Vertices are assigned first because Unity rejects triangle
        // indices beyond the vertex count.
        m_CurMakeMesh.triangles = m_MakeMeshTriangles.ToArray();

        m_CurMakeMesh.RecalculateBounds();
        m_CurMakeMesh.RecalculateNormals();
        m_CurMakeMesh.RecalculateTangents();



        //累加出现次数
        m_CurMeshDrawSquares++;
    }

    public void CreateMeshEnded(Vector3 newPoint1, Vector3 newPoint2)
    {
        // The end points passed in are not added; the mesh keeps only what Began and Add supplied.
        // m_CurMakeMeshObj itself is not cleared.
        m_MeshList.Add(m_CurMakeMeshObj);
        m_MakeMeshVertices = null;
        m_MakeMeshTriangles = null;
        m_CurMeshDrawSquares = 0;
    }

    private void OnDestroy()
    {
        ClearMesh();
    }

    public void ClearMesh()
    {
        // Only objects that reached CreateMeshEnded are in the list; an unfinished mesh object
        // stays as a child of this object.
        var arrLen = m_MeshList.Count;
        for (var i = 0; i < arrLen; i++)
        {
            Destroy(m_MeshList[i]);
        }
        m_MeshList.Clear();
    }


}
