using UnityEngine;

public class LoadingHandler : MonoBehaviour
{
	static System.Action ahj;
    void Start()
    {
		System.Action doLoad = ()=>{
            DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "IN");
			Application.LoadLevelAsync("Play");

			// show waiting indicator on android
			Handheld.StartActivityIndicator();
		};

		// EU players who have not agreed see the consent dialog first; loading continues whatever
		// the answer.
		if(BMGDPR.IsEU() && !PriveLio.Platform.IsGDPRAgreed)
			BMGDPR.ShowGDPR(null, (bool result)=>{
				doLoad();
			});
		else
			doLoad();
			
			
    }

    // Update is called once per frame
    void Update()
    {

    }
}
