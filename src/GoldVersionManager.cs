using UnityEngine;

public class GoldVersionManager : MonoBehaviour
{
   public static GoldVersionManager instance;
   public bool isGold;
   /// <summary>
   /// Keeps the first instance. Any later copy destroys its own GameObject.
   /// </summary>
   private void Awake() {
       if(instance == null){
           instance = this;
       }

       if(instance != this){
           Destroy(this.gameObject);
       }
   }
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
