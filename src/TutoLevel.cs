/*
 * Plays child TutoElements in order, keeping one current step in curr_order. ShowPhase displays
 * the current step. That step ends on a timer, when its conditions are all met, or on a skip, and
 * NextPhase then hides its holes. After the 0.5 s hole animation when there are holes, NextPhase2
 * hides the step and advances, then either ends the tutorial or asks TutorialManager for the next
 * text. is_busy is true from NextPhase until the next ShowPhase, and conditions arriving then are
 * queued. Subclasses act through OnStartPhase, OnEndPhase and OnEndTutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutoLevel : MonoBehaviour
{

    bool is_busy = false;

    TutoElement[] tuto_elements;
    protected int curr_order = 0;

    Queue<string> queue_conditions = new Queue<string>();

    void Awake()
    {
        // Preparing
        var list = GetComponentsInChildren<TutoElement>();
        tuto_elements = new TutoElement[list.Length];
        for (int i = 0; i < list.Length; i++)
        {
            // Each element goes into the slot named by its order. Orders must be unique and run
            // from 0 to count-1 for every slot to be filled.
            tuto_elements[list[i].order] = list[i];
        }

    }

    public void ShowPhase()
    {
        var tuto_element = tuto_elements[curr_order];

        TutorialManager.instance.SetText(tuto_element.text_identifier, tuto_element.replaces);
        tuto_element.Show();
        if (tuto_element.ShowHoles())
        {
            TutorialManager.instance.ShowLaca();

        }

        // A nonzero delay shows the skip control and advances automatically after that many
        // seconds.
        if (tuto_element.delay_next != 0)
        {
            TutorialManager.instance.ShowSkip();
            Invoke("NextPhase", tuto_element.delay_next);
        }

        OnStartPhase();

        // Cleared only after OnStartPhase, so the subclass setup finishes before any condition is
        // checked.
        is_busy = false;

        // Queued conditions are replayed until one completes the step. Then is_busy is set again
        // and the rest wait for the next ShowPhase.
        while (!is_busy && queue_conditions.Count > 0)
        {
            DoCheckCondition(queue_conditions.Dequeue());
        }

    }

    void NextPhase()
    {
        // Set first so conditions reported during the transition are queued, not applied to the
        // old step.
        is_busy = true;

        TutorialManager.instance.HideSkip();

        OnEndPhase();

        // HideHoles' tween lasts 0.5 s, so NextPhase2 waits the same time before hiding the
        // element.
        if (tuto_elements[curr_order].HideHoles())
        {
            Invoke("NextPhase2", 0.5f);
        }
        else
        {
            NextPhase2();
        }
    }

    void NextPhase2()
    {
        TutorialManager.instance.HideLaca();
        tuto_elements[curr_order].Hide();

        curr_order++;

        // After the last step, curr_order equals the array length. DoCheckCondition and
        // HasCondition guard against that index.
        if (curr_order >= tuto_elements.Length)
        {
            OnEndTutorial();
        }
        else
        {
            TutorialManager.instance.NextText();
        }
    }

    public void CheckCondition(string condition)
    {
        if (is_busy)
        {
            queue_conditions.Enqueue(condition);
        }
        else
        {
            DoCheckCondition(condition);
        }
    }

    void DoCheckCondition(string condition)
    {
        if (curr_order < tuto_elements.Length && tuto_elements[curr_order].CheckCondition(condition))
        {
            // Cancelling the pending timed NextPhase stops the step from advancing twice.
            CancelInvoke("NextPhase");
            NextPhase();
        }
    }

    public void SkipPhase()
    {
        // A skip during a transition is dropped, not queued.
        if (is_busy)
            return;

        CancelInvoke("NextPhase");
        NextPhase();
    }

    public bool HasCondition(string condition)
    {
        if (curr_order < tuto_elements.Length && tuto_elements[curr_order].conditions.Contains(condition))
        {
            return true;
        }

        return false;
    }

    protected virtual void OnStartPhase()
    {

    }

    protected virtual void OnEndPhase()
    {

    }

    protected virtual void OnEndTutorial()
    {

    }

}
