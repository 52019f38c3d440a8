/// <summary>
/// A level as JSON: dots[i] is the grid cell of dot i (row * sizex + column); line k joins dot
/// x[k] and dot y[k] with the ATTRIBUTE attr[k]; viaColors2 names a line's colour by its end
/// points' grid coordinates; normal and normalx are carried as they are.
/// </summary>
public class Level
{
	public int[] dots;
	public int[] attr;
	public int[] x;
	public int[] y;
	public ViaColors2[] viaColors2;
	public int sizex;
	public int sizey;
	public int normal;
	public int normalx;
}

public class ViaColors2
{
	public int fromx;
	public int fromy;
	public int tox;
	public int toy;
	public string colorName;
}

public class Pack
{
	public int packIdx;
	public string name;
	public Level[] levels;
}
