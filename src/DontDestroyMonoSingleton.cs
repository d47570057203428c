using UnityEngine;

/*
* 싱글톤 클래스
* DontDestroiOnLoad가 걸려있음, 씬이 바뀌어도 오브젝트가 유지된다.
* 오브젝트를 찾지 못하거나, 꼬였을 경우 스스로 생성한다. 리소스타입에 영향을 주지 않고 공유 가능.
* DontDestroyMonoSingleton<T>.GetInstance로 접근
*/
public abstract class DontDestroyMonoSingleton<T>: MonoBehaviour where T:MonoBehaviour 
{
    private static T instance;
    public static T GetInstance
    {
        get
        {   
            // The lookup runs on every access rather than using the cache, so callers that use
            // this often pay for a scene search each time.
            instance = FindObjectOfType(typeof(T)) as T;
            if (instance == null)
            {
                // A new object is made only when none is found. Either way the instance is kept
                // across scene loads.
                GameObject obj = new GameObject(typeof(T).Name);
                instance = obj.AddComponent(typeof(T)) as T;
            }
            DontDestroyOnLoad(instance.gameObject);
            return instance;
        }
    }
}
