/*
 * Declares a callback that encrypts or decrypts a byte buffer and a listener for loaded,
 * conflicting and saved state slots.
 */
namespace GooglePlayGames.BasicApi {
    using UnityEngine;
    
    
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
    
    public interface OnStateLoadedListener {
        
        void OnStateLoaded(bool success, int slot, byte[] data);
        
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);
        
        void OnStateSaved(bool success, int slot);
    }
}
