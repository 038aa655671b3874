// Calls OnMediaQueryChange(index, matches) for each query, at once and whenever it changes, until unwatch.
export function watch(dotNetRef, queries) {
    const lists = queries.map((query, index) => {
        const list = window.matchMedia(query);
        const listener = e => dotNetRef.invokeMethodAsync('OnMediaQueryChange', index, e.matches);
        list.addEventListener('change', listener);
        listener(list);
        return { list, listener };
    });
    return { unwatch: () => lists.forEach(({ list, listener }) => list.removeEventListener('change', listener)) };
}
