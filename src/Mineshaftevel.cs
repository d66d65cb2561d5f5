/*
 * Rolls a cart across the scene after a random 10 to 60 second delay and shakes the ShakeMe object
 * while it moves. RollCart sets CartRolling and starts the iTween moves. iTween calls CartReady
 * when the move ends, which clears the flag and puts the cart back at its start point. ResetPlayer
 * and ResetFrame cancel any pending roll, reset the cart and schedule a new one.
 */
using UnityEngine;

[System.Serializable]
public class Mineshaftevel : MonoBehaviour
{
    public GameObject Cart;
    public bool CartRolling = false;
    public GameObject ShakeMe;
    
    public void ResetPlayer()
    {
        // Cancelling first drops any pending RollCart, so repeated resets leave only one timer
        // queued.
        CancelInvoke();
        CartReady();
        Invoke("RollCart", (Random.Range(10.0f, 60.0f)));
    }

    public void ResetFrame()
    {
        CancelInvoke();
        CartReady();
        Invoke("RollCart", (Random.Range(10.0f, 60.0f)));
    }

    public void Start()
    {
        Invoke("RollCart", (Random.Range(10.0f, 60.0f)));
    }

    public void RollCart()
    {
        // This guard ignores a call that comes while a roll is still under way.
        if (!CartRolling)
        {
            CartRolling = true;
            Cart.transform.localPosition = new Vector3((-315), (115), 10);
            // rn lies between 0.5 and 1.0 and sets both shake strength and duration; for example,
            // rn 0.9 shakes by 0.4 units for 3.6 seconds.
            float rn = Random.Range(0.5f, 1.0f);
            if (rn > 0.8f)
            {
                iTween.ShakePosition(ShakeMe, (new Boo.Lang.Hash() { {"x",0.4f}, {"y",0.4f}, {"z",0.4f}, {"time", 4 * rn}, {"delay",0.1f}}));
            }
            else
            {
                if (rn > 0.5f)
                {
                    iTween.ShakePosition(ShakeMe, (new Boo.Lang.Hash() { {"x",0.7f}, {"y",0.7f}, {"z",0.7f}, {"time", 4 * rn}, {"delay",0.1f}}));
                }
                else
                {
                    iTween.ShakePosition(ShakeMe, (new Boo.Lang.Hash() { {"x",1}, {"y",1}, {"z",1}, {"time", 4 * rn}, {"delay",0.1f}}));
                }
            }
            
            // Nothing schedules RollCart again after CartReady, so the next roll needs Start,
            // ResetPlayer or ResetFrame.
            iTween.MoveTo(Cart, (new Boo.Lang.Hash() { {"position",new Vector3(425, (-311), (-47))}, {"delay",0.1f}, {"islocal",true}, {"time", 4 * rn}, {"easetype","linear"}, {"oncomplete","CartReady"}, {"oncompletetarget",gameObject}}));
        }
    }

    public void CartReady()
    {
        CartRolling = false;
        Cart.transform.localPosition = new Vector3((-315), (115), 10);
    }

    public void Main()
    {
    }
}
