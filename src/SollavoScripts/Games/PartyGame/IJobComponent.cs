/*
 * Declares a job that a runner starts with an end callback, or skips.
 */
using System;

/// <summary>
/// JobComponentWorkから動かすコンポーネント。終わったらon_endを呼ぶ
/// </summary>
public interface IJobComponent
{
    void JobStart(Action on_end);
    void JobSkip();
}
