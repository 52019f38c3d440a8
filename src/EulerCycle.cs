using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Builds a closed walk that uses every undirected edge once, starting from the vertex passed as
/// start. Both the recursive and the stack versions run, and only the stack result is kept.
/// </summary>
public class EulerCycle
{
    string result;
    int[] array;
	// Use this for initialization
	public EulerCycle (List<List<int>> paths, int start) {
        result = string.Empty;
        List<int> out1 = eulerCycleUndirected( paths, start);

        List<int> out2 = eulerCycleUndirected2(paths, start);

        
        for(int i = 0; i < out2.Count; i++)
        {
            result += out2[i];
            if(i != out2.Count - 1)
            {
                result += ",";
            }
        }
        array = out2.ToArray();
    }

    public int[] GetArray()
    {
        return array;
    }

    public override string ToString()
    {
        return result;
    }

    /// <summary>
    /// Hierholzer's algorithm: vertices are appended after their edges are used up, so the list is
    /// reversed at the end.
    /// </summary>
    public List<int> eulerCycleUndirected(List<List<int>> graph, int u)
    {
        HashSet<long> usedEdges = new HashSet<long>();
        int m = graph.Count;
        int[] curEdge = new int[m];
        List<int> res = new List<int>();
        

        this.dfs( graph, curEdge, usedEdges, res, u);

        res.Reverse();
        return res;
    }

    void dfs(List<List<int>> graph, int[] curEdge, HashSet<long> usedEdges, List<int> res, int u)
    {
        // tracing the inner cycles first before going back to the outer cyle
        while (curEdge[u] < graph[u].Count)
        {
            // curEdge[u] moves past an edge even when it is skipped as already used, so no
            // adjacency entry is scanned twice.
            int v = graph[u][curEdge[u]++];
            // Each undirected edge gets a key independent of its direction, built as min<<32 plus
            // max. For example, (3,7) and (7,3) both map to 3*2^32+7, so the edge is used only
            // once even though it appears in both adjacency lists.
            long d = ((long)Mathf.Min(u, v) << 32) + (uint)Mathf.Max(u, v);
            if (!usedEdges.Contains(d))
            {
                usedEdges.Add(d);
                dfs( graph, curEdge, usedEdges, res, v);
            }
        }
        res.Add(u);
    }


    // Directed
    public List<int> eulerCycleDirected(List<List<int>> graph, int u)
    {
        int m = graph.Count;
        int[] curEdge = new int[m];
        List<int> res = new List<int>();
        dfs(graph, curEdge, res, u);
        res.Reverse();
        return res;
    }

    // this method for the Directed Graph
    static void dfs(List<List<int>> graph, int[] curEdge, List<int> res, int u)
    {
        while (curEdge[u] < graph[u].Count)
        {
            dfs(graph, curEdge, res, graph[u][curEdge[u]++]);
        }
        res.Add(u);
    }

    // Directed
    public List<int> eulerCycleDirected2(List<List<int>> graph, int v)
    {
        int[] curEdge = new int[graph.Count];
        List<int> res = new List<int>();
        Stack stack = new Stack();
        stack.Push(v);
        // this method for the Directed Graph
        while (stack.ToArray().Length > 0)
        {
            v = (int)stack.Pop();
            while (curEdge[v] < graph[v].Count)
            {
                stack.Push(v);
                v = graph[v][curEdge[v]++];
            }
            res.Add(v);
        }
        res.Reverse();
        return res;
    }
    // Undirected, here I also have used long as the V is large
    public List<int> eulerCycleUndirected2(List<List<int>> graph, int u)
    {
        int[] curEdge = new int[graph.Count];
        List<int> res = new List<int>();
        Stack stack = new Stack();
        HashSet<long> usedEdges = new HashSet<long>();
        stack.Push(u);

        // An iterative version avoids deep recursion on large graphs. u is pushed back before
        // advancing to v, so that u is finished once its remaining edges are used up.
        while (stack.ToArray().Length != 0)
        {
            u = (int)stack.Pop();
            while (curEdge[u] < graph[u].Count)
            {
                int v = graph[u][curEdge[u]++];
                long d = ((long)Mathf.Min(u, v) << 32) + (uint)Mathf.Max(u, v);
                if (!usedEdges.Contains(d))
                {
                    usedEdges.Add(d);
                    stack.Push(u);
                    u = v;
                }
            }
            res.Add(u);
        }
        res.Reverse();
        return res;
    }
}
