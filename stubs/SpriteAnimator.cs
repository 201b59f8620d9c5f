// Stand-in for the SpriteAnimator plugin (not the plugin): named clips of frames played at their
// fps, looping or stopping at the last frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{
    [Serializable]
    public class Clip
    {
        public string name;
        public int frames = 1;
        public float fps = 10;
        public bool loop;
    }

    public List<Clip> clips = new List<Clip>();
    public bool bPlaying, bPaused, bChangingFrame;
    public Clip current;
    public int frame;
    float frameTimer;

    public void Play(string clipName)
    {
        current = clips.Find(c => c.name == clipName);
        frame = 0;
        frameTimer = 0;
        bPaused = false;
        bPlaying = current != null;
    }

    public void Stop() { bPlaying = false; }

    public bool GetAnimationIsPlaying() { return bPlaying; }

    void Update()
    {
        bChangingFrame = false;
        if (!bPlaying || bPaused) return;
        frameTimer += Time.deltaTime;
        if (frameTimer < 1 / current.fps) return;
        frameTimer -= 1 / current.fps;
        bChangingFrame = true;
        if (++frame < current.frames) return;
        if (current.loop) frame = 0;
        else
        {
            frame = current.frames - 1;
            bPlaying = false;
        }
    }
}
