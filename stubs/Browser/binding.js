// Replacement for Script#'s runtime: the page half of stubs/Browser. Each function hands a call
// of the C# stubs on to the real jQuery, jQuery UI, prefixfree, session storage and canvas of the page.
const $ = (x) => globalThis.jQuery(x);

export const select = (x) => $(x);
export const fromHtml = (html) => $(html);
export const ofDocument = () => $(document);
export const ofWindow = () => $(window);
export const body = () => document.body;
export const onReady = (fn) => $(fn);
export const call = (target, method, args) => target[method](...args);
export const get = (target, name) => target[name];
export const set = (target, name, value) => { target[name] = value; };
export const makeObject = (names, values) => {
    const o = {};
    names.forEach((n, i) => { o[n] = values[i]; });
    return o;
};
export const on = (jq, events, selector, fn) => jq.on(events, selector || null, (e) => { fn(e); });
export const animate = (jq, props, options, complete) => jq.animate(props, Object.assign({}, options, { complete: () => complete() }));
export const draggable = (jq, options) => jq.draggable(options);
export const droppable = (jq, options, fn) => jq.droppable(Object.assign({}, options, { drop: (e, ui) => fn(e, ui) }));
export const setTimer = (fn, ms) => { setTimeout(() => fn(), ms); };
export const evaluate = (js) => (0, eval)(js);
export const session = () => sessionStorage;
export const context = (canvas, kind) => canvas.getContext(kind);
